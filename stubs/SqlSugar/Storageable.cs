// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 插入或更新构建器：主键不在表中的行插入，其余行更新
/// </summary>
/// <typeparam name="T">实体类型</typeparam>
public class Storageable<T> where T : class, new()
{
    private readonly AdoProvider _ado;
    private readonly EntityMap _map;
    private readonly List<T> _rows;

    internal Storageable(AdoProvider ado, EntityMap map, List<T> rows)
    {
        _ado = ado;
        _map = map;
        _rows = rows;
    }

    /// <summary>
    /// 执行插入或更新，返回影响行数
    /// </summary>
    public async Task<int> ExecuteCommandAsync()
    {
        var key = _map.RequireKey();
        var keys = _rows.Select(r => key.Property.GetValue(r)).Where(k => k != null).Distinct().ToList();

        var existing = new HashSet<object>();
        if (keys.Count > 0)
        {
            var parameters = new List<SugarParameter>();
            var translator = new SqlTranslator(parameters);
            var sql = $"SELECT {key.Name} FROM {EntityMap.Quote(_map.TableName)} WHERE {key.Name} IN ({string.Join(", ", keys.Select(translator.AddParameter))})";
            foreach (var row in await _ado.QueryAsync<T>(sql, parameters, _map))
            {
                existing.Add(key.Property.GetValue(row)!);
            }
        }

        var updates = _rows.Where(r => existing.Contains(key.Property.GetValue(r)!)).ToList();
        var inserts = _rows.Except(updates).ToList();
        var affected = 0;
        if (inserts.Count > 0)
        {
            affected += await new Insertable<T>(_ado, _map, inserts).ExecuteCommandAsync();
        }
        if (updates.Count > 0)
        {
            affected += await new Updateable<T>(_ado, _map, updates).ExecuteCommandAsync();
        }
        return affected;
    }
}

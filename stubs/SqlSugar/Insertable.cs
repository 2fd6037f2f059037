// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 插入构建器
/// </summary>
/// <typeparam name="T">实体类型</typeparam>
public class Insertable<T> where T : class, new()
{
    // SQLite allows 32766 parameters in one statement; rows are split to stay below that.
    private const int MaxParameters = 32000;

    private readonly AdoProvider _ado;
    private readonly EntityMap _map;
    private readonly List<T> _rows;
    private string _tableName;

    internal Insertable(AdoProvider ado, EntityMap map, List<T> rows)
    {
        _ado = ado;
        _map = map;
        _rows = rows;
        _tableName = map.TableName;
    }

    /// <summary>
    /// 插入到另一张表
    /// </summary>
    public Insertable<T> AS(string tableName)
    {
        _tableName = tableName;
        return this;
    }

    /// <summary>
    /// 执行插入，返回影响行数
    /// </summary>
    public async Task<int> ExecuteCommandAsync()
    {
        var columns = InsertColumns();
        var rowsPerStatement = Math.Max(1, MaxParameters / Math.Max(1, columns.Count));
        var affected = 0;
        foreach (var chunk in _rows.Chunk(rowsPerStatement))
        {
            var parameters = new List<SugarParameter>();
            affected += await _ado.ExecuteCommandAsync(BuildInsert(columns, chunk, parameters), parameters);
        }
        return affected;
    }

    /// <summary>
    /// 插入一行并返回该实体；自增主键被设为新ID
    /// </summary>
    public async Task<T> ExecuteReturnEntityAsync()
    {
        var entity = _rows.Single();
        var parameters = new List<SugarParameter>();
        var sql = BuildInsert(InsertColumns(), new[] { entity }, parameters);
        if (_map.Key is { Attribute.IsIdentity: true } key)
        {
            var id = await _ado.GetScalarAsync(sql + " RETURNING " + key.Name, parameters);
            var keyType = Nullable.GetUnderlyingType(key.Property.PropertyType) ?? key.Property.PropertyType;
            key.Property.SetValue(entity, Convert.ChangeType(id, keyType));
        }
        else
        {
            await _ado.ExecuteCommandAsync(sql, parameters);
        }
        return entity;
    }

    private List<EntityColumn> InsertColumns()
    {
        return _map.Columns.Where(c => !c.Attribute.IsIdentity && !c.Attribute.IsOnlyIgnoreInsert).ToList();
    }

    private string BuildInsert(List<EntityColumn> columns, IEnumerable<T> rows, List<SugarParameter> parameters)
    {
        var translator = new SqlTranslator(parameters);
        var values = rows.Select(row =>
            "(" + string.Join(", ", columns.Select(c => translator.AddParameter(c.Property.GetValue(row)))) + ")");
        return $"INSERT INTO {EntityMap.Quote(_tableName)} ({string.Join(", ", columns.Select(c => c.Name))}) VALUES {string.Join(", ", values)}";
    }
}

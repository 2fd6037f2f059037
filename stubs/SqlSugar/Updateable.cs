// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Linq.Expressions;

namespace SqlSugar;

/// <summary>
/// 更新构建器：按主键更新整行，或用 SetColumns 和 Where 更新部分列
/// </summary>
/// <typeparam name="T">实体类型</typeparam>
public class Updateable<T> where T : class, new()
{
    private readonly AdoProvider _ado;
    private readonly EntityMap _map;
    private readonly List<T>? _rows;
    private readonly List<SugarParameter> _parameters = new();
    private readonly List<string> _sets = new();
    private readonly List<string> _wheres = new();

    internal Updateable(AdoProvider ado, EntityMap map, List<T>? rows)
    {
        _ado = ado;
        _map = map;
        _rows = rows;
    }

    /// <summary>
    /// 设置要更新的列，如 x => new T { A = 1 }
    /// </summary>
    public Updateable<T> SetColumns(Expression<Func<T, T>> columns)
    {
        _sets.AddRange(new SqlTranslator(_parameters).Assignments(columns));
        return this;
    }

    /// <summary>
    /// 添加条件
    /// </summary>
    public Updateable<T> Where(Expression<Func<T, bool>> expression)
    {
        _wheres.Add(new SqlTranslator(_parameters).Predicate(expression.Body));
        return this;
    }

    /// <summary>
    /// 执行更新，返回影响行数
    /// </summary>
    public async Task<int> ExecuteCommandAsync()
    {
        var table = EntityMap.Quote(_map.TableName);
        if (_rows == null)
        {
            if (_sets.Count == 0)
            {
                throw new InvalidOperationException("SetColumns must be called before an update without entities.");
            }
            return await _ado.ExecuteCommandAsync($"UPDATE {table} SET {string.Join(", ", _sets)}{SqlTranslator.WhereClause(_wheres)}", _parameters);
        }

        var key = _map.RequireKey();
        var columns = _map.Columns
            .Where(c => !c.Attribute.IsPrimaryKey && !c.Attribute.IsIdentity && !c.Attribute.IsOnlyIgnoreUpdate)
            .ToList();
        var affected = 0;
        foreach (var row in _rows)
        {
            var parameters = new List<SugarParameter>();
            var translator = new SqlTranslator(parameters);
            var sets = string.Join(", ", columns.Select(c => $"{c.Name} = {translator.AddParameter(c.Property.GetValue(row))}"));
            var sql = $"UPDATE {table} SET {sets} WHERE {key.Name} = {translator.AddParameter(key.Property.GetValue(row))}";
            affected += await _ado.ExecuteCommandAsync(sql, parameters);
        }
        return affected;
    }
}

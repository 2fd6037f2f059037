// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Linq.Expressions;

namespace SqlSugar;

/// <summary>
/// 删除构建器：按实体主键删除，或按条件删除
/// </summary>
/// <typeparam name="T">实体类型</typeparam>
public class Deleteable<T> where T : class, new()
{
    private readonly AdoProvider _ado;
    private readonly EntityMap _map;
    private readonly List<SugarParameter> _parameters = new();
    private readonly List<string> _wheres = new();

    internal Deleteable(AdoProvider ado, EntityMap map, T? entity)
    {
        _ado = ado;
        _map = map;
        if (entity != null)
        {
            var key = map.RequireKey();
            _wheres.Add($"{key.Name} = {new SqlTranslator(_parameters).AddParameter(key.Property.GetValue(entity))}");
        }
    }

    /// <summary>
    /// 添加条件
    /// </summary>
    public Deleteable<T> Where(Expression<Func<T, bool>> expression)
    {
        _wheres.Add(new SqlTranslator(_parameters).Predicate(expression.Body));
        return this;
    }

    /// <summary>
    /// 执行删除，返回影响行数
    /// </summary>
    public Task<int> ExecuteCommandAsync()
    {
        return _ado.ExecuteCommandAsync($"DELETE FROM {EntityMap.Quote(_map.TableName)}{SqlTranslator.WhereClause(_wheres)}", _parameters);
    }
}

// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Linq.Expressions;

namespace SqlSugar;

/// <summary>
/// 查询构建器实现
/// </summary>
internal sealed class SugarQueryable<T> : ISugarQueryable<T> where T : class, new()
{
    private readonly AdoProvider _ado;
    private readonly EntityMap _map;
    private readonly List<SugarParameter> _parameters = new();
    private readonly List<string> _wheres = new();
    private readonly List<string> _orders = new();
    private int _skip;
    private int _take;

    public SugarQueryable(AdoProvider ado, EntityMap map)
    {
        _ado = ado;
        _map = map;
    }

    public ISugarQueryable<T> Where(Expression<Func<T, bool>> expression)
    {
        _wheres.Add(new SqlTranslator(_parameters).Predicate(expression.Body));
        return this;
    }

    /// <summary>
    /// Parameters come only as a dictionary whose keys carry the @, while SqlSugar's Where(string,
    /// object) also takes an anonymous object for them.
    /// </summary>
    public ISugarQueryable<T> Where(string whereString, Dictionary<string, object>? parameters = null)
    {
        _wheres.Add($"({whereString})");
        foreach (var (name, value) in parameters ?? new Dictionary<string, object>())
        {
            _parameters.Add(new SugarParameter(name, value is DBNull ? null : value));
        }
        return this;
    }

    public ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc)
    {
        _orders.Add(new SqlTranslator(_parameters).Column(expression.Body) + (type == OrderByType.Desc ? " DESC" : " ASC"));
        return this;
    }

    public ISugarQueryable<T> OrderBy(string orderByString)
    {
        _orders.Add(orderByString);
        return this;
    }

    public ISugarQueryable<T> Skip(int count)
    {
        _skip = count;
        return this;
    }

    public ISugarQueryable<T> Take(int count)
    {
        _take = count;
        return this;
    }

    public async Task<T?> FirstAsync()
    {
        return (await RunSelectAsync(_skip, 1)).FirstOrDefault();
    }

    public List<T> ToList()
    {
        return ToListAsync().GetAwaiter().GetResult();
    }

    public Task<List<T>> ToListAsync()
    {
        return RunSelectAsync(_skip, _take);
    }

    public async Task<int> CountAsync()
    {
        return Convert.ToInt32(await _ado.GetScalarAsync($"SELECT COUNT(*) FROM {From()}{WhereClause()}", _parameters));
    }

    public async Task<bool> AnyAsync()
    {
        return await _ado.GetScalarAsync($"SELECT 1 FROM {From()}{WhereClause()} LIMIT 1", _parameters) != null;
    }

    public Task<List<T>> ToPageListAsync(int pageIndex, int pageSize)
    {
        return RunSelectAsync(Math.Max(pageIndex - 1, 0) * pageSize, pageSize);
    }

    private Task<List<T>> RunSelectAsync(int skip, int take)
    {
        var sql = $"SELECT * FROM {From()}{WhereClause()}";
        if (_orders.Count > 0)
        {
            sql += " ORDER BY " + string.Join(", ", _orders);
        }
        if (take > 0 || skip > 0)
        {
            // SQLite needs a LIMIT before an OFFSET; -1 means no limit.
            sql += $" LIMIT {(take > 0 ? take : -1)} OFFSET {Math.Max(skip, 0)}";
        }
        return _ado.QueryAsync<T>(sql, _parameters, _map);
    }

    private string From()
    {
        return EntityMap.Quote(_map.TableName);
    }

    private string WhereClause()
    {
        return SqlTranslator.WhereClause(_wheres);
    }
}

/*
 * Provides the shared read and query side for entities stored through the SqlSugar client `_db`,
 * which derived repositories also use. Most reads add a `!IsDeleted` condition unless the caller
 * opts in with `includeDeleted`; `GetFirstOrDefaultAsync`, `AnyAsync` and `GetQueryable` do not.
 * `AdvancedQueryAsync` turns a `QueryDto` into SQL in a fixed order: each filter through
 * `ApplyFilter`, then the `ApplyKeywordSearch` hook, then the soft-delete condition, then
 * ordering, a total count and one page. Field names are placed into SQL text only after they pass
 * `SafeFieldNameRegex`; filter values are always bound as parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NorriLix.Core.Dtos;
using NorriLix.Server.Data.Entities;
using SqlSugar;

namespace NorriLix.Server.Data.Repositories;

/// <summary>
/// 仓储基类
/// </summary>
/// <typeparam name="TEntity">实体类型</typeparam>
public abstract class RepositoryBase<TEntity> : IRepository<TEntity>
    where TEntity : EntityBase, new()
{
    /// <summary>
    /// Accepts one identifier of letters, digits and underscores that does not start with a digit,
    /// optionally followed by one dot and a second identifier. For example, "Name" and "t.Name"
    /// pass, while "Name desc", "a.b.c" and "1x" fail.
    /// </summary>
    private static readonly Regex SafeFieldNameRegex =
        new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$", RegexOptions.Compiled);

    protected readonly ISqlSugarClient _db;

    protected RepositoryBase(ISqlSugarClient db)
    {
        _db = db;
    }

    /// <summary>
    /// 根据ID获取实体
    /// </summary>
    public virtual async Task<TEntity?> GetByIdAsync(long id)
    {
        // The soft-delete condition is part of the lookup, so a soft-deleted row comes back as
        // null just like a missing id.
        return await _db.Queryable<TEntity>()
            .Where(x => x.Id == id && !x.IsDeleted)
            .FirstAsync();
    }

    /// <summary>
    /// 根据条件获取第一个实体
    /// </summary>
    public virtual async Task<TEntity?> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
    {
        // No `IsDeleted` condition is added here, so the predicate must exclude deleted rows
        // itself if that is wanted.
        return await _db.Queryable<TEntity>()
            .Where(predicate)
            .FirstAsync();
    }

    /// <summary>
    /// 根据条件获取列表
    /// </summary>
    public virtual async Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>>? predicate = null)
    {
        // The soft-delete condition is always applied, and a null predicate returns every row that
        // is not deleted.
        var query = _db.Queryable<TEntity>()
            .Where(x => !x.IsDeleted);

        if (predicate != null)
        {
            query = query.Where(predicate);
        }

        return await query.ToListAsync();
    }

    /// <summary>
    /// 获取IQueryable（谨慎使用）
    /// </summary>
    public virtual IQueryable<TEntity> GetQueryable()
    {
        // `ToList` loads every row of the table, including soft-deleted ones, into memory. Any
        // LINQ applied to the result then runs in memory rather than in SQL.
        return _db.Queryable<TEntity>()
            .ToList()
            .AsQueryable();
    }

    /// <summary>
    /// 获取总数
    /// </summary>
    public virtual async Task<int> CountAsync(Expression<Func<TEntity, bool>>? predicate = null, bool includeDeleted = false)
    {
        // Deleted rows are excluded first unless `includeDeleted` is true; the optional predicate
        // is then added with AND.
        var query = _db.Queryable<TEntity>();

        if (!includeDeleted)
        {
            query = query.Where(x => !x.IsDeleted);
        }

        if (predicate != null)
        {
            query = query.Where(predicate);
        }

        return await query.CountAsync();
    }

    /// <summary>
    /// 是否存在符合条件的记录
    /// </summary>
    public virtual async Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate)
    {
        // As in `GetFirstOrDefaultAsync`, soft-deleted rows are not filtered out here.
        return await _db.Queryable<TEntity>()
            .Where(predicate)
            .AnyAsync();
    }

    /// <summary>
    /// 根据条件查询实体列表
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="sortExpression">排序表达式</param>
    /// <param name="skip">跳过数量</param>
    /// <param name="take">获取数量</param>
    /// <returns>实体列表</returns>
    public virtual async Task<List<TEntity>> QueryAsync(
        Expression<Func<TEntity, bool>>? predicate = null,
        Expression<Func<TEntity, object>>? sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false)
    {
        var query = _db.Queryable<TEntity>();

        if (!includeDeleted)
        {
            query = query.Where(x => !x.IsDeleted);
        }

        if (predicate != null)
        {
            query = query.Where(predicate);
        }

        if (sortExpression != null)
        {
            query = query.OrderBy(sortExpression);
        }

        // A zero or negative `skip` or `take` leaves that clause off. So `take = 0` returns all
        // remaining rows, not an empty list.
        if (skip > 0)
        {
            query = query.Skip(skip);
        }

        if (take > 0)
        {
            query = query.Take(take);
        }

        return await query.ToListAsync();
    }

    /// <summary>
    /// Works like `QueryAsync`, but also returns the number of rows that match the filters before
    /// paging is applied.
    /// </summary>
    public virtual async Task<(List<TEntity> Items, int TotalCount)> QueryPagedAsync(
        Expression<Func<TEntity, bool>>? predicate = null,
        Expression<Func<TEntity, object>>? sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false)
    {
        var query = _db.Queryable<TEntity>();

        if (!includeDeleted)
        {
            query = query.Where(x => !x.IsDeleted);
        }

        if (predicate != null)
        {
            query = query.Where(predicate);
        }

        // The count runs before ordering and paging are added. With 45 matching rows, `skip = 40`
        // and `take = 10`, it returns 5 items and a `TotalCount` of 45.
        var totalCount = await query.CountAsync();

        if (sortExpression != null)
        {
            query = query.OrderBy(sortExpression);
        }

        if (skip > 0)
        {
            query = query.Skip(skip);
        }

        if (take > 0)
        {
            query = query.Take(take);
        }

        var items = await query.ToListAsync();

        return (items, totalCount);
    }

    /// <summary>
    /// 根据QueryDto查询实体列表（支持灵活排序）
    /// </summary>
    /// <param name="queryDto">查询参数</param>
    /// <returns>分页结果</returns>
    public virtual async Task<PagedDto<TEntity>> AdvancedQueryAsync(QueryDto queryDto)
    {
        // Unlike `QueryAsync`, filters and the keyword hook are applied before the soft-delete
        // condition; all of them are combined with AND.
        var query = _db.Queryable<TEntity>();

        // 应用过滤条件
        if (queryDto.Filters?.Any() == true)
        {
            // The loop index is passed in so each filter gets its own parameter names, such as
            // "@value0" for the first filter and "@value1" for the second, avoiding collisions in
            // one query.
            for (int i = 0; i < queryDto.Filters.Count; i++)
            {
                query = ApplyFilter(query, queryDto.Filters[i], i);
            }
        }

        // 应用关键词搜索
        query = ApplyKeywordSearch(query, queryDto.Keyword);

        // 应用软删除过滤
        if (!queryDto.IncludeDeleted)
        {
            query = query.Where(x => !x.IsDeleted);
        }

        // 应用排序
        if (queryDto.Sorts?.Any() == true)
        {
            foreach (var sort in queryDto.Sorts)
            {
                // A sort field that fails the identifier check is skipped without an error, and
                // the remaining sorts still apply.
                if (!IsSafeFieldName(sort.Field))
                {
                    continue;
                }

                // Each sort is appended in list order, so the first entry is the primary key of
                // the ordering. Descending sorts are built as raw text such as "Name desc".
                query = sort.Direction == SortDirection.Descending
                    ? query.OrderBy($"{sort.Field} desc")
                    : query.OrderBy(sort.Field);
            }
        }
        else
        {
            // With no sorts given, the newest rows by `CreateTime` come first, which gives paging
            // a stable order.
            query = query.OrderBy(x => x.CreateTime, OrderByType.Desc);
        }

        // 获取总数
        var totalCount = await query.CountAsync();

        // 分页查询
        var items = await query.ToPageListAsync(queryDto.PageIndex, queryDto.PageSize);

        // The count reflects every matching row, while `items` holds only the requested page.
        return new PagedDto<TEntity>(items, totalCount, queryDto.PageIndex, queryDto.PageSize);
    }

    /// <summary>
    /// 应用单个过滤条件
    /// </summary>
    protected virtual ISugarQueryable<TEntity> ApplyFilter(ISugarQueryable<TEntity> query, FilterDto filter, int filterIndex)
    {
        // With `filterIndex` 2 the name is "@value2", and list operators extend it to "@value2_0",
        // "@value2_1" and so on.
        var paramName = $"@value{filterIndex}";
        var parameters = new Dictionary<string, object>();

        // The field name is placed directly into SQL text, so a name that fails the identifier
        // check makes the filter a no-op instead of an error.
        if (!IsSafeFieldName(filter.Field))
        {
            return query;
        }

        switch (filter.Operator)
        {
            case FilterOperator.Equal:
                // A null value is bound as `DBNull.Value` so the parameter still exists in the SQL
                // text.
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} = {paramName}", parameters);
                break;

            case FilterOperator.NotEqual:
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} != {paramName}", parameters);
                break;

            case FilterOperator.GreaterThan:
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} > {paramName}", parameters);
                break;

            case FilterOperator.GreaterThanOrEqual:
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} >= {paramName}", parameters);
                break;

            case FilterOperator.LessThan:
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} < {paramName}", parameters);
                break;

            case FilterOperator.LessThanOrEqual:
                parameters[paramName] = filter.Value ?? DBNull.Value;
                query = query.Where($"{filter.Field} <= {paramName}", parameters);
                break;

            case FilterOperator.Contains:
                if (filter.Value != null)
                {
                    // The value is wrapped in wildcards, so "abc" becomes "%abc%". A null value
                    // skips the filter entirely rather than matching everything.
                    parameters[paramName] = $"%{filter.Value}%";
                    query = query.Where($"{filter.Field} LIKE {paramName}", parameters);
                }
                break;

            case FilterOperator.NotContains:
                if (filter.Value != null)
                {
                    parameters[paramName] = $"%{filter.Value}%";
                    query = query.Where($"{filter.Field} NOT LIKE {paramName}", parameters);
                }
                break;

            case FilterOperator.StartsWith:
                if (filter.Value != null)
                {
                    parameters[paramName] = $"{filter.Value}%";
                    query = query.Where($"{filter.Field} LIKE {paramName}", parameters);
                }
                break;

            case FilterOperator.EndsWith:
                if (filter.Value != null)
                {
                    parameters[paramName] = $"%{filter.Value}";
                    query = query.Where($"{filter.Field} LIKE {paramName}", parameters);
                }
                break;

            case FilterOperator.In:
                // The value must be an `IEnumerable<object>`. A list of a value type such as
                // `List<int>` does not match, because interface covariance applies only to
                // reference types, and an empty sequence also skips the filter.
                if (filter.Value is IEnumerable<object> inValues && inValues.Any())
                {
                    var inValueList = inValues.ToList();
                    for (int i = 0; i < inValueList.Count; i++)
                    {
                        parameters[$"{paramName}_{i}"] = inValueList[i];
                    }
                    // For three values at filter index 1, this produces "Field IN
                    // (@value1_0,@value1_1,@value1_2)", and each name is bound separately.
                    var inParamNames = string.Join(",", inValueList.Select((_, i) => $"{paramName}_{i}"));
                    query = query.Where($"{filter.Field} IN ({inParamNames})", parameters);
                }
                break;

            case FilterOperator.NotIn:
                if (filter.Value is IEnumerable<object> notInValues && notInValues.Any())
                {
                    var notInValueList = notInValues.ToList();
                    for (int i = 0; i < notInValueList.Count; i++)
                    {
                        parameters[$"{paramName}_{i}"] = notInValueList[i];
                    }
                    var notInParamNames = string.Join(",", notInValueList.Select((_, i) => $"{paramName}_{i}"));
                    query = query.Where($"{filter.Field} NOT IN ({notInParamNames})", parameters);
                }
                break;
        }

        // An operator not handled by the switch falls through, and the query is returned
        // unchanged.
        return query;
    }

    /// <summary>
    /// 应用关键词搜索（子类可重写此方法以实现特定字段搜索）
    /// </summary>
    protected virtual ISugarQueryable<TEntity> ApplyKeywordSearch(ISugarQueryable<TEntity> query, string? keyword)
    {
        // The base hook ignores the keyword, so keyword search has no effect unless a subclass
        // overrides this method.
        return query;
    }

    /// <summary>
    /// 字段名是否为合法标识符
    /// </summary>
    private static bool IsSafeFieldName(string? field)
    {
        // Null or empty names are rejected before the regex runs.
        return !string.IsNullOrEmpty(field) && SafeFieldNameRegex.IsMatch(field);
    }
}

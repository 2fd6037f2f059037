// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Linq.Expressions;

namespace SqlSugar;

/// <summary>
/// 查询构建器
/// </summary>
/// <typeparam name="T">实体类型</typeparam>
public interface ISugarQueryable<T> where T : class, new()
{
    /// <summary>
    /// 添加条件表达式
    /// </summary>
    ISugarQueryable<T> Where(Expression<Func<T, bool>> expression);

    /// <summary>
    /// 添加SQL条件文本；参数字典的键带@
    /// </summary>
    ISugarQueryable<T> Where(string whereString, Dictionary<string, object>? parameters = null);

    /// <summary>
    /// 按列排序；多次调用按调用顺序叠加
    /// </summary>
    ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc);

    /// <summary>
    /// 按SQL排序文本排序；多次调用按调用顺序叠加
    /// </summary>
    ISugarQueryable<T> OrderBy(string orderByString);

    /// <summary>
    /// 跳过指定数量
    /// </summary>
    ISugarQueryable<T> Skip(int count);

    /// <summary>
    /// 获取指定数量
    /// </summary>
    ISugarQueryable<T> Take(int count);

    /// <summary>
    /// 获取第一条，没有时返回null
    /// </summary>
    Task<T?> FirstAsync();

    /// <summary>
    /// 获取列表
    /// </summary>
    List<T> ToList();

    /// <summary>
    /// 获取列表
    /// </summary>
    Task<List<T>> ToListAsync();

    /// <summary>
    /// 获取数量（忽略排序和分页）
    /// </summary>
    Task<int> CountAsync();

    /// <summary>
    /// 是否存在
    /// </summary>
    Task<bool> AnyAsync();

    /// <summary>
    /// 获取一页（页码从1开始）
    /// </summary>
    Task<List<T>> ToPageListAsync(int pageIndex, int pageSize);
}

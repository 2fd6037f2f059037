// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 数据库客户端
/// </summary>
public interface ISqlSugarClient
{
    /// <summary>
    /// 数据库访问（事务）
    /// </summary>
    AdoProvider Ado { get; }

    /// <summary>
    /// 查询
    /// </summary>
    ISugarQueryable<T> Queryable<T>() where T : class, new();

    /// <summary>
    /// 插入一个实体
    /// </summary>
    Insertable<T> Insertable<T>(T entity) where T : class, new();

    /// <summary>
    /// 插入多个实体
    /// </summary>
    Insertable<T> Insertable<T>(List<T> entities) where T : class, new();

    /// <summary>
    /// 按主键更新一个实体
    /// </summary>
    Updateable<T> Updateable<T>(T entity) where T : class, new();

    /// <summary>
    /// 按主键更新多个实体
    /// </summary>
    Updateable<T> Updateable<T>(List<T> entities) where T : class, new();

    /// <summary>
    /// 按条件更新部分列
    /// </summary>
    Updateable<T> Updateable<T>() where T : class, new();

    /// <summary>
    /// 按条件删除
    /// </summary>
    Deleteable<T> Deleteable<T>() where T : class, new();

    /// <summary>
    /// 按主键删除一个实体
    /// </summary>
    Deleteable<T> Deleteable<T>(T entity) where T : class, new();

    /// <summary>
    /// 插入或更新多个实体
    /// </summary>
    Storageable<T> Storageable<T>(List<T> entities) where T : class, new();
}

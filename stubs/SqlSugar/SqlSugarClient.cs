// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Collections.Concurrent;

namespace SqlSugar;

/// <summary>
/// 数据库客户端实现（只支持 DbType.Sqlite）
/// </summary>
public class SqlSugarClient : ISqlSugarClient
{
    private readonly ConnectionConfig _config;
    private readonly ConcurrentDictionary<Type, EntityMap> _maps = new();

    /// <summary>
    /// 初始化数据库客户端
    /// </summary>
    public SqlSugarClient(ConnectionConfig config)
    {
        // Only DbType.Sqlite is accepted here; any other DbType throws NotSupportedException,
        // while SqlSugar itself also runs on databases such as MySQL, SQL Server, PostgreSQL and
        // Oracle.
        if (config.DbType != DbType.Sqlite)
        {
            throw new NotSupportedException($"DbType.{config.DbType} is not supported: this SqlSugar replacement runs on SQLite only (DbType.Sqlite).");
        }

        _config = config;
        Aop = new AopProvider();
        Ado = new AdoProvider(config.ConnectionString, Aop);
    }

    /// <summary>
    /// 切面设置
    /// </summary>
    public AopProvider Aop { get; }

    /// <inheritdoc />
    public AdoProvider Ado { get; }

    /// <inheritdoc />
    public ISugarQueryable<T> Queryable<T>() where T : class, new() => new SugarQueryable<T>(Ado, Map<T>());

    /// <inheritdoc />
    public Insertable<T> Insertable<T>(T entity) where T : class, new() => new(Ado, Map<T>(), new List<T> { entity });

    /// <inheritdoc />
    public Insertable<T> Insertable<T>(List<T> entities) where T : class, new() => new(Ado, Map<T>(), entities);

    /// <inheritdoc />
    public Updateable<T> Updateable<T>(T entity) where T : class, new() => new(Ado, Map<T>(), new List<T> { entity });

    /// <inheritdoc />
    public Updateable<T> Updateable<T>(List<T> entities) where T : class, new() => new(Ado, Map<T>(), entities);

    /// <inheritdoc />
    public Updateable<T> Updateable<T>() where T : class, new() => new(Ado, Map<T>(), null);

    /// <inheritdoc />
    public Deleteable<T> Deleteable<T>() where T : class, new() => new(Ado, Map<T>(), null);

    /// <inheritdoc />
    public Deleteable<T> Deleteable<T>(T entity) where T : class, new() => new(Ado, Map<T>(), entity);

    /// <inheritdoc />
    public Storageable<T> Storageable<T>(List<T> entities) where T : class, new() => new(Ado, Map<T>(), entities);

    private EntityMap Map<T>()
    {
        return _maps.GetOrAdd(typeof(T), type => new EntityMap(type, _config));
    }
}

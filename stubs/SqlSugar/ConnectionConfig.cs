// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 连接配置
/// </summary>
public class ConnectionConfig
{
    /// <summary>
    /// 连接字符串
    /// </summary>
    public string ConnectionString { get; set; } = string.Empty;

    /// <summary>
    /// 数据库类型
    /// </summary>
    public DbType DbType { get; set; }

    /// <summary>
    /// 是否自动关闭连接（本实现在事务之外总是每次操作后关闭）
    /// </summary>
    public bool IsAutoCloseConnection { get; set; }

    /// <summary>
    /// 主键识别方式
    /// </summary>
    public InitKeyType InitKeyType { get; set; }

    /// <summary>
    /// 更多设置
    /// </summary>
    public ConnMoreSettings? MoreSettings { get; set; }

    /// <summary>
    /// 外部服务配置
    /// </summary>
    public ConfigureExternalServices? ConfigureExternalServices { get; set; }
}

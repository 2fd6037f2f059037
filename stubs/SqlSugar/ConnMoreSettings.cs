// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 更多连接设置（仅作保存，本实现不使用）
/// </summary>
public class ConnMoreSettings
{
    /// <summary>
    /// 是否自动清除数据缓存
    /// </summary>
    public bool IsAutoRemoveDataCache { get; set; }

    /// <summary>
    /// SQL Server 建表时使用 nvarchar
    /// </summary>
    public bool SqlServerCodeFirstNvarchar { get; set; }
}

// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 数据库类型（本实现只支持 Sqlite）
/// </summary>
public enum DbType
{
    /// <summary>
    /// SQL Server
    /// </summary>
    SqlServer,

    /// <summary>
    /// SQLite
    /// </summary>
    Sqlite
}

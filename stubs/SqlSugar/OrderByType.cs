// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 排序方式
/// </summary>
public enum OrderByType
{
    /// <summary>
    /// 升序
    /// </summary>
    Asc,

    /// <summary>
    /// 降序
    /// </summary>
    Desc
}

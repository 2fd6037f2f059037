// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 实体信息
/// </summary>
public class EntityInfo
{
    /// <summary>
    /// 表名（默认为类型名，为空时也使用类型名）
    /// </summary>
    public string? DbTableName { get; set; }
}

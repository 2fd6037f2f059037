// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 主键识别方式（本实现总是读取特性）
/// </summary>
public enum InitKeyType
{
    /// <summary>
    /// 由特性识别
    /// </summary>
    Attribute
}

// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 列映射特性
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class SugarColumn : Attribute
{
    /// <summary>
    /// 是否主键
    /// </summary>
    public bool IsPrimaryKey { get; set; }

    /// <summary>
    /// 是否自增（插入时不写入，由数据库生成）
    /// </summary>
    public bool IsIdentity { get; set; }

    /// <summary>
    /// 是否忽略（不映射到列）
    /// </summary>
    public bool IsIgnore { get; set; }

    /// <summary>
    /// 插入时忽略
    /// </summary>
    public bool IsOnlyIgnoreInsert { get; set; }

    /// <summary>
    /// 更新时忽略
    /// </summary>
    public bool IsOnlyIgnoreUpdate { get; set; }

    /// <summary>
    /// 是否可空（仅作说明，本实现不使用）
    /// </summary>
    public bool IsNullable { get; set; }

    /// <summary>
    /// 插入时使用服务器时间（仅作说明，本实现不使用）
    /// </summary>
    public bool InsertServerTime { get; set; }

    /// <summary>
    /// 更新时使用服务器时间（仅作说明，本实现不使用）
    /// </summary>
    public bool UpdateServerTime { get; set; }
}

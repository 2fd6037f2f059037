using SqlSugar;

namespace NorriLix.Server.Data.Entities;

/// <summary>
/// 多租户实体基类
/// </summary>
public abstract class TenantEntityBase : AuditableEntityBase
{
    /// <summary>
    /// 租户ID
    /// </summary>
    public long TenantId { get; set; }

    /// <summary>
    /// 租户名称
    /// </summary>
    public string TenantName { get; set; } = string.Empty;
}

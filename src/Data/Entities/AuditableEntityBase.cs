using SqlSugar;

namespace NorriLix.Server.Data.Entities;

/// <summary>
/// 可审计实体基类
/// </summary>
public abstract class AuditableEntityBase : EntityBase
{
    /// <summary>
    /// 创建者ID
    /// </summary>
    public long? CreatedBy { get; set; }

    /// <summary>
    /// 创建者姓名
    /// </summary>
    public string CreatedByName { get; set; } = string.Empty;

    /// <summary>
    /// 更新者ID
    /// </summary>
    public long? UpdatedBy { get; set; }

    /// <summary>
    /// 更新者姓名
    /// </summary>
    public string UpdatedByName { get; set; } = string.Empty;
}

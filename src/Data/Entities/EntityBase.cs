using System;
using SqlSugar;

namespace NorriLix.Server.Data.Entities;

/// <summary>
/// 实体基类
/// </summary>
public abstract class EntityBase
{
    /// <summary>
    /// 主键
    /// </summary>
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public long Id { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [SugarColumn(InsertServerTime = true, IsOnlyIgnoreUpdate = true)]
    public DateTime CreateTime { get; set; } = DateTime.Now;

    /// <summary>
    /// 更新时间
    /// </summary>
    [SugarColumn(UpdateServerTime = true, IsOnlyIgnoreInsert = true, IsNullable = true)]
    public DateTime? UpdateTime { get; set; }

    /// <summary>
    /// 是否删除
    /// </summary>
    [SugarColumn(IsIgnore = false)]
    public bool IsDeleted { get; set; }
}

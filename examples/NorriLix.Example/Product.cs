using NorriLix.Server.Data.Entities;

namespace NorriLix.Example;

/// <summary>
/// 商品
/// </summary>
public class Product : TenantEntityBase
{
    /// <summary>
    /// 标题
    /// </summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// 价格
    /// </summary>
    public decimal Price { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string? Note { get; set; }
}

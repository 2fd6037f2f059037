/*
 * Outgoing view of a product: Title, Price and Note together with its Id, TenantId, CreateTime, a
 * nullable UpdateTime and the IsDeleted flag.
 */
using NorriLix.Server.Data.Dtos.Base;

namespace NorriLix.Example;

/// <summary>
/// 商品DTO
/// </summary>
public class ProductDto : DtoBase
{
    public long Id { get; set; }

    public string Title { get; set; } = string.Empty;

    public decimal Price { get; set; }

    public string? Note { get; set; }

    public long TenantId { get; set; }

    public DateTime CreateTime { get; set; }

    public DateTime? UpdateTime { get; set; }

    public bool IsDeleted { get; set; }
}

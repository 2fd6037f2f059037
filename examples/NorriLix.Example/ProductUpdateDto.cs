/*
 * Request body for changing a product; it holds no Id, and as on creation [Required] rejects a
 * null or empty Title.
 */
using System.ComponentModel.DataAnnotations;
using NorriLix.Server.Data.Dtos.Base;

namespace NorriLix.Example;

/// <summary>
/// 商品更新DTO
/// </summary>
public class ProductUpdateDto : DtoBase
{
    [Required]
    public string Title { get; set; } = string.Empty;

    public decimal Price { get; set; }

    public string? Note { get; set; }
}

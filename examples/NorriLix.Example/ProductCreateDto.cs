/*
 * Carries a new product's fields from the request; [Required] rejects a null or empty Title, and a
 * Price left out is 0.
 */
using System.ComponentModel.DataAnnotations;
using NorriLix.Server.Data.Dtos.Base;

namespace NorriLix.Example;

/// <summary>
/// 商品创建DTO
/// </summary>
public class ProductCreateDto : DtoBase
{
    [Required]
    public string Title { get; set; } = string.Empty;

    public decimal Price { get; set; }

    public string? Note { get; set; }
}

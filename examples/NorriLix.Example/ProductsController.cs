/*
 * Exposes the generic CRUD endpoints for products on top of ProductService, with no
 * product-specific actions added.
 */
using NorriLix.Server.WebApi.Controllers;

namespace NorriLix.Example;

/// <summary>
/// 商品接口：api/Products
/// </summary>
public class ProductsController : CrudControllerBase<ProductService, Product, ProductDto, ProductCreateDto, ProductUpdateDto>
{
    public ProductsController(ProductService service, ILogger<ProductsController> logger) : base(service, logger)
    {
    }
}

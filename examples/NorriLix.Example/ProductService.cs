/*
 * All product operations come from the generic CRUD service, typed by Product, its output DTO and
 * its create and update DTOs; Program.cs registers it as scoped.
 */
using NorriLix.Server.Data.Repositories;
using NorriLix.Server.Services.Base;

namespace NorriLix.Example;

/// <summary>
/// 商品服务
/// </summary>
public class ProductService : CrudServiceBase<Product, ProductDto, ProductCreateDto, ProductUpdateDto>
{
    public ProductService(ICrudRepository<Product> repository, ILogger<ProductService> logger, IHttpContextAccessor httpContextAccessor)
        : base(repository, logger, httpContextAccessor)
    {
    }
}

/*
 * Gives Product the generic CRUD storage of its base class over the SqlSugar client it is handed.
 */
using NorriLix.Server.Data.Repositories;
using SqlSugar;

namespace NorriLix.Example;

/// <summary>
/// 商品仓储
/// </summary>
public class ProductRepository : CrudRepositoryBase<Product>
{
    public ProductRepository(ISqlSugarClient db) : base(db)
    {
    }
}

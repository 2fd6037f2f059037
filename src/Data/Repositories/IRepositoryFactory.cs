using NorriLix.Server.Data.Entities;

namespace NorriLix.Server.Data.Repositories;

/// <summary>
/// 仓储工厂接口
/// </summary>
public interface IRepositoryFactory
{
    /// <summary>
    /// 获取只读仓储
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <returns>只读仓储实例</returns>
    IRepository<TEntity> GetRepository<TEntity>() where TEntity : EntityBase;
    
    /// <summary>
    /// 获取增删改仓储
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <returns>增删改仓储实例</returns>
    ICrudRepository<TEntity> GetCrudRepository<TEntity>() where TEntity : EntityBase;
}

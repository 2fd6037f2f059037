using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NorriLix.Server.Data.Entities;

namespace NorriLix.Server.Data.Repositories;

/// <summary>
/// 增删改泛型仓储接口
/// </summary>
/// <typeparam name="TEntity">实体类型</typeparam>
public interface ICrudRepository<TEntity> : IRepository<TEntity> where TEntity : EntityBase
{
    /// <summary>
    /// 添加实体
    /// </summary>
    /// <param name="entity">实体对象</param>
    /// <returns>添加后的实体对象</returns>
    Task<TEntity> InsertAsync(TEntity entity);
    
    /// <summary>
    /// 批量添加实体
    /// </summary>
    /// <param name="entities">实体对象列表</param>
    /// <returns>添加成功的数量</returns>
    Task<int> InsertBatchAsync(IEnumerable<TEntity> entities);
    
    /// <summary>
    /// 更新实体
    /// </summary>
    /// <param name="entity">实体对象</param>
    /// <returns>更新后的实体对象</returns>
    Task<TEntity> UpdateAsync(TEntity entity);
    
    /// <summary>
    /// 批量更新实体
    /// </summary>
    /// <param name="entities">实体对象列表</param>
    /// <returns>更新成功的数量</returns>
    Task<int> UpdateBatchAsync(IEnumerable<TEntity> entities);
    
    /// <summary>
    /// 删除实体（物理删除）
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>删除结果</returns>
    Task<bool> DeleteAsync(long id);
    
    /// <summary>
    /// 删除实体（物理删除）
    /// </summary>
    /// <param name="entity">实体对象</param>
    /// <returns>删除结果</returns>
    Task<bool> DeleteAsync(TEntity entity);
    
    /// <summary>
    /// 批量删除实体（物理删除）
    /// </summary>
    /// <param name="ids">实体ID列表</param>
    /// <returns>删除成功的数量</returns>
    Task<int> DeleteBatchAsync(IEnumerable<long> ids);
    
    /// <summary>
    /// 软删除实体（标记为已删除）
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>软删除结果</returns>
    Task<bool> SoftDeleteAsync(long id);
    
    /// <summary>
    /// 批量软删除实体（标记为已删除）
    /// </summary>
    /// <param name="ids">实体ID列表</param>
    /// <returns>软删除成功的数量</returns>
    Task<int> SoftDeleteBatchAsync(IEnumerable<long> ids);
}

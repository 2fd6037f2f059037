using System.Threading.Tasks;
using NorriLix.Server.Data.Entities;
using NorriLix.Server.Services.Base;

namespace NorriLix.Server.Services;

/// <summary>
/// 批量插入服务接口
/// </summary>
public interface IBulkInsertService : IApplicationService
{
    /// <summary>
    /// 高性能批量插入（优先保证性能和可靠性）
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    Task<int> BulkInsertAsync<TEntity>(IEnumerable<TEntity> entities, int batchSize = 1000) where TEntity : class, new();

    /// <summary>
    /// 快速批量插入，优化性能但保留必要功能
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    Task<int> BulkInsertFastAsync<TEntity>(IEnumerable<TEntity> entities, int batchSize = 1000) where TEntity : class, new();

    /// <summary>
    /// 批量插入到指定表（用于分表场景）
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="tableName">表名</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    Task<int> BulkInsertToTableAsync<TEntity>(IEnumerable<TEntity> entities, string tableName, int batchSize = 1000) where TEntity : class, new();

    /// <summary>
    /// 批量插入或更新（根据主键判断是新增还是修改）
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>操作的记录数</returns>
    Task<int> BulkInsertOrUpdateAsync<TEntity>(IEnumerable<TEntity> entities, int batchSize = 1000) where TEntity : class, new();

    /// <summary>
    /// 事务性批量插入
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    Task<int> BulkInsertWithTransactionAsync<TEntity>(IEnumerable<TEntity> entities, int batchSize = 1000) where TEntity : class, new();
}

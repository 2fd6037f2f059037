using System.Threading.Tasks;
using NorriLix.Server.Data.Entities;
using NorriLix.Server.Services.Base;

namespace NorriLix.Server.Services;

/// <summary>
/// 批量插入服务接口
/// 提供高效的大批量数据插入功能，支持分批处理和性能优化
/// </summary>
public interface IBulkInsertService : IApplicationService
{
    /// <summary>
    /// 批量插入实体列表
    /// 自动分批处理大量数据，避免内存溢出和数据库连接超时
    /// </summary>
    /// <typeparam name="T">实体类型，必须是类且有无参构造函数</typeparam>
    /// <param name="entities">要插入的实体列表</param>
    /// <param name="batchSize">每批次插入的数量，默认1000条</param>
    /// <returns>成功插入的记录总数</returns>
    /// <example>
    /// <code>
    /// // 批量插入用户数据
    /// var users = new List&lt;User&gt;();
    /// for (int i = 0; i &lt; 10000; i++)
    /// {
    ///     users.Add(new User { Name = $"User{i}", Email = $"user{i}@example.com" });
    /// }
    ///
    /// // 使用默认批次大小(1000)插入
    /// int insertedCount = await bulkInsertService.BulkInsertAsync(users);
    ///
    /// // 使用自定义批次大小(500)插入
    /// int insertedCount2 = await bulkInsertService.BulkInsertAsync(users, 500);
    /// </code>
    /// </example>
    Task<int> BulkInsertAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new();

    /// <summary>
    /// 高性能批量插入（推荐用于大数据量场景）
    /// 数据自动分批处理，内部使用更大的批次大小优化性能，适合万级以上数据量
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">要插入的实体列表</param>
    /// <param name="batchSize">每批次大小，默认1000条，内部会自动优化为更大值</param>
    /// <returns>成功插入的记录总数</returns>
    /// <example>
    /// <code>
    /// // 大数据量场景 - 插入10万条记录
    /// var largeDataset = GenerateLargeDataset(100000);
    ///
    /// // 使用高性能批量插入（推荐）
    /// int insertedCount = await bulkInsertService.BulkInsertFastAsync(largeDataset);
    /// </code>
    /// </example>
    Task<int> BulkInsertFastAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new();

    /// <summary>
    /// 批量插入到指定表
    /// 将实体插入到指定名称的表中，使用SqlSugar的AS方法实现动态表名
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="tableName">目标表名</param>
    /// <param name="batchSize">批次大小</param>
    /// <returns>插入记录数</returns>
    Task<int> BulkInsertToTableAsync<T>(IEnumerable<T> entities, string tableName, int batchSize = 1000)
        where T : class, new();

    /// <summary>
    /// 批量插入或更新
    /// 如果记录已存在则更新，不存在则插入(UPSERT操作)
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小</param>
    /// <returns>操作记录数</returns>
    Task<int> BulkInsertOrUpdateAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new();

    /// <summary>
    /// 带事务的批量插入
    /// 在事务中执行批量插入，确保数据一致性，失败时自动回滚
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小</param>
    /// <returns>插入记录数</returns>
    Task<int> BulkInsertWithTransactionAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new();
}

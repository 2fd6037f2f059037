/*
 * Writes lists of entities to the database through SqlSugar in fixed-size batches. Every public
 * method takes the same path: it materializes the input once and returns 0 for an empty list. It
 * then stamps EntityBase audit fields, splits the list with SplitIntoBatches, sends one command
 * per batch and sums the affected-row counts. The methods differ only in what each batch runs: a
 * plain insert, an insert into a named table, a Storageable upsert, or plain inserts inside one
 * transaction. Failures are logged and rethrown.
 */
using NorriLix.Server.Data.Entities;
using NorriLix.Server.Services.Base;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using SqlSugar;

namespace NorriLix.Server.Services;

/// <summary>
/// 批量插入服务实现
/// </summary>
public class BulkInsertService : ApplicationServiceBase, IBulkInsertService
{
    /// <summary>
    /// The one SqlSugar client used for every batch and, in BulkInsertWithTransactionAsync, for
    /// beginning, committing and rolling back the transaction.
    /// </summary>
    private readonly ISqlSugarClient _db;

    public BulkInsertService(ISqlSugarClient db, ILogger<BulkInsertService> logger, IHttpContextAccessor httpContextAccessor)
        : base(logger, httpContextAccessor)
    {
        _db = db;
    }

    /// <summary>
    /// 高性能批量插入（优先保证性能和可靠性）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    public async Task<int> BulkInsertAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new()
    {
        try
        {
            // ToList enumerates the input exactly once, so a lazy query runs a single time and the
            // same objects are stamped and then inserted.
            var entityList = entities.ToList();
            if (!entityList.Any())
            {
                LogWarning("批量插入数据为空，类型：{EntityType}", typeof(T).Name);
                return 0;
            }

            // 设置必要属性
            SetEntityBaseProperties(entityList, false);

            LogInformation("开始批量插入数据，类型：{EntityType}，数量：{Count}，批次大小：{BatchSize}", 
                typeof(T).Name, entityList.Count, batchSize);

            // 分批插入性能更好
            int totalInserted = 0;
            // Batches are produced lazily; with 2,500 entities and batchSize 1000 the loop sends
            // three commands of 1000, 1000 and 500 rows.
            var batches = SplitIntoBatches(entityList, batchSize);
            
            foreach (var batch in batches)
            {
                // Each batch is its own command with no surrounding transaction. If the second
                // batch throws, the rows of the first batch stay in the database, and the
                // exception reaches the caller after logging.
                var inserted = await _db.Insertable(batch).ExecuteCommandAsync();
                // Sums the row counts SqlSugar reports, so the result reflects what the database
                // affected rather than the input count.
                totalInserted += inserted;
            }

            LogInformation("批量插入完成，类型：{EntityType}，插入记录数：{TotalInserted}", 
                typeof(T).Name, totalInserted);

            return totalInserted;
        }
        catch (Exception ex)
        {
            LogError(ex, "批量插入数据失败，类型：{EntityType}", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    /// 快速批量插入，优化性能但保留必要功能
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    public async Task<int> BulkInsertFastAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new()
    {
        try
        {
            var entityList = entities.ToList();
            if (!entityList.Any())
            {
                LogWarning("批量插入数据为空，类型：{EntityType}", typeof(T).Name);
                return 0;
            }

            // 设置必要属性
            SetEntityBaseProperties(entityList, false);

            LogInformation("开始高性能批量插入数据，类型：{EntityType}，数量：{Count}，批次大小：{BatchSize}", 
                typeof(T).Name, entityList.Count, batchSize);

            int totalInserted = 0;
            // 分批处理以避免内存溢出
            var batches = SplitIntoBatches(entityList, batchSize);
            
            foreach (var batch in batches)
            {
                // Per-batch catch: the batch size and message are logged, then the error is
                // wrapped in InvalidOperationException with the original as its inner exception.
                // The outer catch logs it again before rethrowing, so one failure produces two
                // error entries.
                try
                {
                    // Logs before and after every batch, so 10,000 entities at batchSize 1000 add
                    // twenty information entries on top of the start and end messages.
                    LogInformation("开始执行批量插入，批次大小：{BatchSize}，实体类型：{EntityType}", batch.Count, typeof(T).Name);
                    
                    var inserted = await _db.Insertable(batch).ExecuteCommandAsync();
                    totalInserted += inserted;
                    
                    LogInformation("批量插入执行成功，插入记录数：{Inserted}", inserted);
                }
                catch (Exception batchEx)
                {
                    LogError(batchEx, "批量插入失败，批次大小：{BatchSize}，实体类型：{EntityType}，错误：{Error}", 
                        batch.Count, typeof(T).Name, batchEx.Message);
                    
                    // 抛出异常而不是回退到单条插入，确保问题被发现
                    throw new InvalidOperationException($"批量插入失败: {batchEx.Message}", batchEx);
                }
            }

            LogInformation("高性能批量插入完成，类型：{EntityType}，插入记录数：{TotalInserted}", 
                typeof(T).Name, totalInserted);

            return totalInserted;
        }
        catch (Exception ex)
        {
            LogError(ex, "高性能批量插入数据失败，类型：{EntityType}", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    /// 批量插入到指定表（用于分表场景）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="tableName">表名</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>插入的记录数</returns>
    public async Task<int> BulkInsertToTableAsync<T>(IEnumerable<T> entities, string tableName, int batchSize = 1000) where T : class, new()
    {
        try
        {
            var entityList = entities.ToList();
            if (!entityList.Any())
            {
                LogWarning("批量插入数据为空，类型：{EntityType}，表名：{TableName}", typeof(T).Name, tableName);
                return 0;
            }

            // 设置必要属性
            SetEntityBaseProperties(entityList, false);

            LogInformation("开始批量插入数据到指定表，类型：{EntityType}，表名：{TableName}，数量：{Count}，批次大小：{BatchSize}", 
                typeof(T).Name, tableName, entityList.Count, batchSize);

            // 分批插入性能更好
            int totalInserted = 0;
            var batches = SplitIntoBatches(entityList, batchSize);
            
            foreach (var batch in batches)
            {
                // AS(tableName) sends the insert to the given table, while the columns still come
                // from T's mapping; the name is passed through as given.
                var inserted = await _db.Insertable(batch).AS(tableName).ExecuteCommandAsync();
                totalInserted += inserted;
            }

            LogInformation("批量插入到指定表完成，类型：{EntityType}，表名：{TableName}，插入记录数：{TotalInserted}", 
                typeof(T).Name, tableName, totalInserted);

            return totalInserted;
        }
        catch (Exception ex)
        {
            LogError(ex, "批量插入数据到指定表失败，类型：{EntityType}，表名：{TableName}", typeof(T).Name, tableName);
            throw;
        }
    }

    /// <summary>
    /// 批量插入或更新（根据主键判断是新增还是修改）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="entities">实体列表</param>
    /// <param name="batchSize">批次大小，默认1000</param>
    /// <returns>操作的记录数</returns>
    public async Task<int> BulkInsertOrUpdateAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new()
    {
        try
        {
            var entityList = entities.ToList();
            if (!entityList.Any())
            {
                LogWarning("批量插入或更新数据为空，类型：{EntityType}", typeof(T).Name);
                return 0;
            }

            // 设置必要属性（修改模式）
            SetEntityBaseProperties(entityList, true);

            LogInformation("开始批量插入或更新数据，类型：{EntityType}，数量：{Count}，批次大小：{BatchSize}", 
                typeof(T).Name, entityList.Count, batchSize);

            int totalAffected = 0;
            var batches = SplitIntoBatches(entityList, batchSize);
            
            foreach (var batch in batches)
            {
                // Storageable hands each batch to SqlSugar, which splits the rows into inserts and
                // updates and returns the combined affected count. SetEntityBaseProperties ran in
                // update mode, so only UpdateTime was stamped. Rows that end up inserted keep
                // whatever CreateTime and IsDeleted they arrived with.
                var affected = await _db.Storageable(batch).ExecuteCommandAsync();
                totalAffected += affected;
            }

            LogInformation("批量插入或更新完成，类型：{EntityType}，影响记录数：{TotalAffected}", 
                typeof(T).Name, totalAffected);

            return totalAffected;
        }
        catch (Exception ex)
        {
            LogError(ex, "批量插入或更新数据失败，类型：{EntityType}", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    /// 事务性批量插入
    /// </summary>
    public async Task<int> BulkInsertWithTransactionAsync<T>(IEnumerable<T> entities, int batchSize = 1000) where T : class, new()
    {
        try
        {
            var entityList = entities.ToList();
            if (!entityList.Any())
            {
                LogWarning("批量插入数据为空，类型：{EntityType}", typeof(T).Name);
                return 0;
            }

            // 设置必要属性
            SetEntityBaseProperties(entityList, false);

            LogInformation("开始事务批量插入数据，类型：{EntityType}，数量：{Count}，批次大小：{BatchSize}", 
                typeof(T).Name, entityList.Count, batchSize);

            int totalInserted = 0;
            // This only builds the iterator; the batch lists are created inside the transaction as
            // the foreach pulls them.
            var batches = SplitIntoBatches(entityList, batchSize);
            
            await _db.Ado.BeginTranAsync();
            
            try
            {
                foreach (var batch in batches)
                {
                    var inserted = await _db.Insertable(batch).ExecuteCommandAsync();
                    totalInserted += inserted;
                }

                // Commit runs only after every batch has succeeded; any earlier exception skips it
                // and goes to the rollback below.
                await _db.Ado.CommitTranAsync();
                
                LogInformation("事务批量插入完成，类型：{EntityType}，插入记录数：{TotalInserted}", 
                    typeof(T).Name, totalInserted);

                return totalInserted;
            }
            catch
            {
                // Rollback undoes every batch of this call, including batches that already
                // reported success, and a failure during commit also lands here. The exception is
                // then rethrown and logged by the outer catch.
                await _db.Ado.RollbackTranAsync();
                throw;
            }
        }
        catch (Exception ex)
        {
            LogError(ex, "事务批量插入数据失败，类型：{EntityType}", typeof(T).Name);
            throw;
        }
    }

    #region 私有方法

    /// <summary>
    /// 设置实体基类属性
    /// </summary>
    private void SetEntityBaseProperties<T>(IList<T> entities, bool isUpdate = false) where T : class
    {
        // One local-time timestamp is shared by all entities of a call, so every row in one bulk
        // operation gets the same CreateTime or UpdateTime.
        var now = DateTime.Now;

        foreach (var entity in entities)
        {
            // Entities that don't derive from EntityBase pass through unchanged.
            if (entity is EntityBase baseEntity)
            {
                // Insert mode overwrites CreateTime and resets IsDeleted to false; update mode
                // touches only UpdateTime and leaves the other two fields as given.
                if (!isUpdate)
                {
                    baseEntity.CreateTime = now;
                    baseEntity.IsDeleted = false;
                }
                else
                {
                    baseEntity.UpdateTime = now;
                }
            }
        }
    }

    /// <summary>
    /// 将列表分割成批次
    /// </summary>
    private static IEnumerable<List<T>> SplitIntoBatches<T>(IList<T> entities, int batchSize)
    {
        // Walks the list in steps of batchSize and copies each slice: for 7 items and batchSize 3
        // it yields items 0–2, 3–5 and 6. Nothing runs until the caller enumerates the result.
        for (int i = 0; i < entities.Count; i += batchSize)
        {
            yield return entities.Skip(i).Take(batchSize).ToList();
        }
    }

    #endregion
}

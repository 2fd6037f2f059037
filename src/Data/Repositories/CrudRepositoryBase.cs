/*
 * Adds write operations on top of the read-only base repository, using the same SqlSugar client
 * `_db`. Each write first stamps the entity's timestamps and flags in memory, then hands the
 * entity to a SqlSugar insert, update or delete builder. There are two kinds of delete: physical
 * deletes remove rows, while soft deletes only set `IsDeleted`, which the base class's read
 * methods filter out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NorriLix.Server.Data.Entities;
using SqlSugar;

namespace NorriLix.Server.Data.Repositories;

/// <summary>
/// CRUD仓储基类实现
/// </summary>
/// <typeparam name="TEntity">实体类型</typeparam>
public abstract class CrudRepositoryBase<TEntity> : RepositoryBase<TEntity>, ICrudRepository<TEntity>
    where TEntity : EntityBase, new()
{
    protected CrudRepositoryBase(ISqlSugarClient db) : base(db)
    {
    }

    /// <summary>
    /// 插入实体
    /// </summary>
    public virtual async Task<TEntity> InsertAsync(TEntity entity)
    {
        // The caller's instance is stamped before it is inserted, so the caller's object ends up
        // carrying this `CreateTime` and `IsDeleted = false` whatever it held before.
        entity.CreateTime = DateTime.Now;
        entity.IsDeleted = false;

        // SqlSugar's `ExecuteReturnEntityAsync` returns the inserted entity with its identity `Id`
        // filled in, so callers should use the returned object.
        return await _db.Insertable(entity).ExecuteReturnEntityAsync();
    }

    /// <summary>
    /// 批量插入
    /// </summary>
    public virtual async Task<int> InsertBatchAsync(IEnumerable<TEntity> entities)
    {
        // The input is materialized once so the objects stamped in the loop are the same ones
        // passed to the insert, and a lazy sequence is not enumerated twice.
        var entityList = entities.ToList();
        // One timestamp is shared by the whole batch, so every row gets an identical `CreateTime`.
        var now = DateTime.Now;

        foreach (var entity in entityList)
        {
            entity.CreateTime = now;
            entity.IsDeleted = false;
        }

        // The result is the affected-row count, not the inserted entities.
        return await _db.Insertable(entityList).ExecuteCommandAsync();
    }

    /// <summary>
    /// 更新实体
    /// </summary>
    public virtual async Task<TEntity> UpdateAsync(TEntity entity)
    {
        // `CreateTime` is marked `IsOnlyIgnoreUpdate` on `EntityBase`, so this update cannot
        // overwrite it.
        entity.UpdateTime = DateTime.Now;

        await _db.Updateable(entity).ExecuteCommandAsync();
        // The same instance that was passed in is returned; it is not reloaded from the database.
        return entity;
    }

    /// <summary>
    /// 批量更新
    /// </summary>
    public virtual async Task<int> UpdateBatchAsync(IEnumerable<TEntity> entities)
    {
        var entityList = entities.ToList();
        var now = DateTime.Now;

        foreach (var entity in entityList)
        {
            entity.UpdateTime = now;
        }

        return await _db.Updateable(entityList).ExecuteCommandAsync();
    }

    /// <summary>
    /// 物理删除实体
    /// </summary>
    public virtual async Task<bool> DeleteAsync(long id)
    {
        // This delete has no `IsDeleted` condition, so rows that are already soft-deleted are
        // removed as well. It returns true when at least one row was affected.
        var result = await _db.Deleteable<TEntity>()
            .Where(x => x.Id == id)
            .ExecuteCommandAsync();
        return result > 0;
    }

    /// <summary>
    /// 删除实体
    /// </summary>
    public virtual async Task<bool> DeleteAsync(TEntity entity)
    {
        var result = await _db.Deleteable(entity).ExecuteCommandAsync();
        return result > 0;
    }

    /// <summary>
    /// 批量物理删除
    /// </summary>
    public virtual async Task<int> DeleteBatchAsync(IEnumerable<long> ids)
    {
        // The ids are copied to a list so `Contains` works on a concrete collection inside the
        // expression, with one row-count result for the whole set.
        var idList = ids.ToList();
        return await _db.Deleteable<TEntity>()
            .Where(x => idList.Contains(x.Id))
            .ExecuteCommandAsync();
    }

    /// <summary>
    /// 软删除实体
    /// </summary>
    public virtual async Task<bool> SoftDeleteAsync(long id)
    {
        // `SetColumns` writes only `IsDeleted` and `UpdateTime`. A row that is already
        // soft-deleted still matches the id, so it gets a new `UpdateTime` and the call returns
        // true.
        var result = await _db.Updateable<TEntity>()
            .SetColumns(x => new TEntity
            {
                IsDeleted = true,
                UpdateTime = DateTime.Now
            })
            .Where(x => x.Id == id)
            .ExecuteCommandAsync();
        return result > 0;
    }

    /// <summary>
    /// 批量软删除
    /// </summary>
    public virtual async Task<int> SoftDeleteBatchAsync(IEnumerable<long> ids)
    {
        // All matching rows receive the same two column values in one statement, and the
        // affected-row count is returned.
        var idList = ids.ToList();
        return await _db.Updateable<TEntity>()
            .SetColumns(x => new TEntity
            {
                IsDeleted = true,
                UpdateTime = DateTime.Now
            })
            .Where(x => idList.Contains(x.Id))
            .ExecuteCommandAsync();
    }
}

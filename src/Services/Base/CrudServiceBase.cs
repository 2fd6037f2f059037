/*
 * Generic create, read, update and delete service that maps between entities and DTOs with Mapster
 * and leaves all storage to the injected ICrudRepository. CreateAsync and UpdateAsync share one
 * sequence: run the virtual validation hook, map the DTO, stamp audit and tenant fields from the
 * base class's current user and tenant, persist, log, then map the stored entity back. The batch
 * create and update methods call those single-item methods once per item and record each failure
 * by index instead of stopping. The QueryDto-based query methods turn the DTO into a filter
 * predicate with BuildQueryExpression and a one-field sort with BuildSortExpression, then pass
 * both, with Skip, Take and IncludeDeleted, to the repository.
 */
using NorriLix.Core.Dtos;
using NorriLix.Server.Data.Dtos.Base;
using NorriLix.Server.Data.Dtos.Batch;
using NorriLix.Server.Data.Entities;
using NorriLix.Server.Data.Repositories;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;

namespace NorriLix.Server.Services.Base;

/// <summary>
/// CRUD服务基类
/// </summary>
/// <typeparam name="TEntity">实体类型</typeparam>
/// <typeparam name="TDto">DTO类型</typeparam>
/// <typeparam name="TCreateDto">创建DTO类型</typeparam>
/// <typeparam name="TUpdateDto">更新DTO类型</typeparam>
public abstract class CrudServiceBase<TEntity, TDto, TCreateDto, TUpdateDto> 
    : ApplicationServiceBase, ICrudService<TEntity, TDto, TCreateDto, TUpdateDto>
    where TEntity : EntityBase, new()
    where TDto : DtoBase, new()
{
    /// <summary>
    /// 仓储
    /// </summary>
    protected readonly ICrudRepository<TEntity> _repository;

    /// <summary>
    /// 初始化CRUD服务基类
    /// </summary>
    /// <param name="repository">仓储</param>
    /// <param name="logger">日志记录器</param>
    /// <param name="httpContextAccessor">HTTP上下文访问器</param>
    protected CrudServiceBase(
        ICrudRepository<TEntity> repository, 
        ILogger logger, 
        IHttpContextAccessor httpContextAccessor) 
        : base(logger, httpContextAccessor)
    {
        // Every read and write in this class goes through this one repository instance.
        _repository = repository;
    }

    /// <summary>
    /// 创建实体前验证
    /// </summary>
    /// <param name="createDto">创建DTO</param>
    /// <returns>验证任务</returns>
    protected virtual Task ValidateCreateAsync(TCreateDto createDto)
    {
        // The default accepts everything; an override rejects input by throwing. CreateAsync
        // awaits this before mapping, so a throw stops the insert, and inside CreateBatchAsync the
        // throw becomes that item's error entry.
        return Task.CompletedTask;
    }

    /// <summary>
    /// 更新前验证
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="updateDto">更新DTO</param>
    /// <returns>验证任务</returns>
    protected virtual Task ValidateUpdateAsync(long id, TUpdateDto updateDto)
    {
        // UpdateAsync awaits this before loading the entity, so an override runs even when the id
        // does not exist.
        return Task.CompletedTask;
    }

    /// <summary>
    /// 删除前验证
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>验证任务</returns>
    protected virtual Task ValidateDeleteAsync(long id)
    {
        // Only DeleteAsync calls this hook; DeleteBatchAsync goes straight to the repository.
        return Task.CompletedTask;
    }

    /// <summary>
    /// 获取实体
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>实体</returns>
    public virtual async Task<TDto> GetByIdAsync(long id)
    {
        var entity = await _repository.GetByIdAsync(id);
        // A missing id gives default(TDto), which is null for a class DTO, so callers must check
        // for null rather than expect an exception.
        return entity != null ? entity.Adapt<TDto>() : default;
    }

    /// <summary>
    /// 获取实体列表
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>实体列表</returns>
    public virtual async Task<List<TDto>> GetListAsync(QueryDto? queryDto = null)
    {
        // The result is whatever the repository's GetListAsync returns, with each entity mapped to
        // TDto by Mapster.
        var entities = await _repository.GetListAsync();
        return entities.Select(e => e.Adapt<TDto>()).ToList();
    }

    /// <summary>
    /// 分页获取实体列表
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>分页实体列表</returns>
    public virtual async Task<PagedDto<TDto>> GetPagedListAsync(QueryDto queryDto)
    {
        var entities = await _repository.GetListAsync();
        // Paging happens in memory: the whole list is loaded, total counts all of it, and only
        // then is it sliced. For example, 45 entities with Skip 20 and Take 10 give entities 21 to
        // 30 and a total of 45.
        var total = entities.Count;
        
        var pagedEntities = entities
            .Skip(queryDto.Skip)
            .Take(queryDto.Take)
            .ToList();

        var dtos = pagedEntities.Select(e => e.Adapt<TDto>()).ToList();

        // The page metadata comes from the query's PageIndex and PageSize, while the slice above
        // came from Skip and Take.
        return new PagedDto<TDto>(dtos, total, queryDto.PageIndex, queryDto.PageSize);
    }

    /// <summary>
    /// 创建实体
    /// </summary>
    /// <param name="createDto">创建DTO</param>
    /// <returns>创建后的实体</returns>
    public virtual async Task<TDto> CreateAsync(TCreateDto createDto)
    {
        // Validation runs before mapping, so a rejected DTO never reaches the database.
        await ValidateCreateAsync(createDto);

        // Mapster builds a new TEntity and copies the properties whose names match.
        var entity = createDto.Adapt<TEntity>();
        
        // 设置审计信息
        if (entity is AuditableEntityBase auditableEntity)
        {
            // A null user name is stored as an empty string instead of null.
            auditableEntity.CreatedBy = CurrentUserId;
            auditableEntity.CreatedByName = CurrentUserName ?? string.Empty;
        }

        // 设置租户信息
        if (entity is TenantEntityBase tenantEntity)
        {
            // With no current tenant, TenantId is set to the default value of its type rather than
            // left unset.
            tenantEntity.TenantId = CurrentTenantId.GetValueOrDefault();
        }

        // The entity returned by InsertAsync, not the one passed in, is used for the log and the
        // result.
        var createdEntity = await _repository.InsertAsync(entity);
        LogInformation("Created {EntityType} with ID {Id}", typeof(TEntity).Name, createdEntity.Id);

        return createdEntity.Adapt<TDto>();
    }

    /// <summary>
    /// 批量创建实体
    /// </summary>
    /// <param name="batchCreateDto">批量创建DTO</param>
    /// <returns>批量操作结果</returns>
    public virtual async Task<BatchOperationResultDto> CreateBatchAsync(BatchCreateDto<TCreateDto> batchCreateDto)
    {
        var result = new BatchOperationResultDto();

        // Items are created one after another, each through its own CreateAsync call, so items
        // saved before a failure stay saved; nothing here rolls them back.
        for (int i = 0; i < batchCreateDto.Items.Count; i++)
        {
            try
            {
                await CreateAsync(batchCreateDto.Items[i]);
                result.SuccessCount++;
            }
            catch (Exception ex)
            {
                // Index is the zero-based position in Items. For example, with three items where
                // the second fails validation, the result is SuccessCount 2, FailureCount 1 and
                // one error with Index 1. Details holds the full exception text and Data holds the
                // DTO that failed.
                result.FailureCount++;
                result.Errors.Add(new BatchErrorDto
                {
                    Index = i,
                    Message = ex.Message,
                    Details = ex.ToString(),
                    Data = batchCreateDto.Items[i]
                });
            }
        }

        return result;
    }

    /// <summary>
    /// 更新实体
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="updateDto">更新DTO</param>
    /// <returns>更新后的实体</returns>
    public virtual async Task<TDto> UpdateAsync(long id, TUpdateDto updateDto)
    {
        await ValidateUpdateAsync(id, updateDto);

        // The entity is loaded first so the DTO can be mapped onto it and so a missing id can be
        // reported.
        var entity = await _repository.GetByIdAsync(id);
        if (entity == null)
        {
            // Inside UpdateBatchAsync this exception becomes a per-item error rather than ending
            // the batch.
            throw new InvalidOperationException($"Entity with ID {id} not found");
        }

        // This overload maps onto the loaded instance in place, so properties the DTO does not
        // have keep their stored values.
        updateDto.Adapt(entity);

        // 设置审计信息
        if (entity is AuditableEntityBase auditableEntity)
        {
            // Only the updater fields are stamped here; CreatedBy and CreatedByName come from the
            // loaded entity.
            auditableEntity.UpdatedBy = CurrentUserId;
            auditableEntity.UpdatedByName = CurrentUserName ?? string.Empty;
        }

        var updatedEntity = await _repository.UpdateAsync(entity);
        LogInformation("Updated {EntityType} with ID {Id}", typeof(TEntity).Name, updatedEntity.Id);

        return updatedEntity.Adapt<TDto>();
    }

    /// <summary>
    /// 批量更新实体
    /// </summary>
    /// <param name="batchUpdateDto">批量更新DTO</param>
    /// <returns>批量操作结果</returns>
    public virtual async Task<BatchOperationResultDto> UpdateBatchAsync(BatchUpdateDto<TUpdateDto> batchUpdateDto)
    {
        var result = new BatchOperationResultDto();

        for (int i = 0; i < batchUpdateDto.Items.Count; i++)
        {
            try
            {
                // Each batch item carries its own target Id and the DTO to apply to it.
                await UpdateAsync(batchUpdateDto.Items[i].Id, batchUpdateDto.Items[i].Data);
                result.SuccessCount++;
            }
            catch (Exception ex)
            {
                result.FailureCount++;
                result.Errors.Add(new BatchErrorDto
                {
                    Index = i,
                    Message = ex.Message,
                    Details = ex.ToString(),
                    Data = batchUpdateDto.Items[i]
                });
            }
        }

        return result;
    }

    /// <summary>
    /// 删除实体（软删除）
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>是否成功</returns>
    public virtual async Task<bool> DeleteAsync(long id)
    {
        await ValidateDeleteAsync(id);

        // This path always soft-deletes. A false result from the repository is returned as is and
        // is not logged.
        var result = await _repository.SoftDeleteAsync(id);
        if (result)
        {
            LogInformation("Deleted {EntityType} with ID {Id}", typeof(TEntity).Name, id);
        }

        return result;
    }

    /// <summary>
    /// 批量删除实体
    /// </summary>
    /// <param name="batchDeleteDto">批量删除DTO</param>
    /// <returns>批量操作结果</returns>
    public virtual async Task<BatchOperationResultDto> DeleteBatchAsync(BatchDeleteDto batchDeleteDto)
    {
        var result = new BatchOperationResultDto();

        for (int i = 0; i < batchDeleteDto.Ids.Count; i++)
        {
            var id = batchDeleteDto.Ids[i];
            try
            {
                bool success;
                // The SoftDelete flag chooses between a soft and a hard delete. Because the
                // repository is called directly, ValidateDeleteAsync and the delete log in
                // DeleteAsync do not run for batch deletes.
                if (batchDeleteDto.SoftDelete)
                {
                    success = await _repository.SoftDeleteAsync(id);
                }
                else
                {
                    success = await _repository.DeleteAsync(id);
                }

                if (success)
                {
                    result.SuccessCount++;
                }
                else
                {
                    // A false return with no exception still counts as a failure; its error entry
                    // has a message and the id but no Details.
                    result.FailureCount++;
                    result.Errors.Add(new BatchErrorDto
                    {
                        Index = i,
                        Message = $"Failed to delete entity with ID {id}",
                        Data = id
                    });
                }
            }
            catch (Exception ex)
            {
                result.FailureCount++;
                result.Errors.Add(new BatchErrorDto
                {
                    Index = i,
                    Message = ex.Message,
                    Details = ex.ToString(),
                    Data = id
                });
            }
        }

        return result;
    }

    /// <summary>
    /// 检查实体是否存在
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>是否存在</returns>
    public virtual async Task<bool> ExistsAsync(long id)
    {
        // The predicate checks only Id and adds no IsDeleted condition of its own.
        return await _repository.AnyAsync(x => x.Id == id);
    }

    /// <summary>
    /// 获取实体数量
    /// </summary>
    /// <param name="query">查询条件</param>
    /// <returns>实体数量</returns>
    public virtual async Task<long> CountAsync(QueryDto query)
    {
        // Counts every matching row, as GetCountAsync does; the query's Skip and Take do not cap it.
        return await GetCountAsync(query);
    }

    /// <summary>
    /// 查询实体列表
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="sortExpression">排序表达式</param>
    /// <param name="skip">跳过的记录数</param>
    /// <param name="take">获取的记录数</param>
    /// <param name="includeDeleted">是否包含已删除的实体</param>
    /// <returns>实体列表</returns>
    public virtual async Task<List<TEntity>> QueryAsync(
        Expression<Func<TEntity, bool>>? predicate = null,
        Expression<Func<TEntity, object>>? sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false)
    {
        return await _repository.QueryAsync(predicate, sortExpression, skip, take, includeDeleted);
    }

    /// <summary>
    /// 分页查询实体列表
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="sortExpression">排序表达式</param>
    /// <param name="skip">跳过的记录数</param>
    /// <param name="take">获取的记录数</param>
    /// <param name="includeDeleted">是否包含已删除的实体</param>
    /// <returns>分页实体列表</returns>
    public virtual async Task<(List<TEntity> Items, int Total)> QueryPagedAsync(
        Expression<Func<TEntity, bool>>? predicate = null,
        Expression<Func<TEntity, object>>? sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false)
    {
        return await _repository.QueryPagedAsync(predicate, sortExpression, skip, take, includeDeleted);
    }

    /// <summary>
    /// 查询实体数量
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="includeDeleted">是否包含已删除的实体</param>
    /// <returns>实体数量</returns>
    public virtual async Task<int> CountAsync(
        Expression<Func<TEntity, bool>>? predicate = null,
        bool includeDeleted = false)
    {
        return await _repository.CountAsync(predicate, includeDeleted);
    }

    /// <summary>
    /// 根据查询条件获取实体列表
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>实体列表</returns>
    public virtual async Task<List<TDto>> QueryListAsync(QueryDto queryDto)
    {
        var predicate = BuildQueryExpression(queryDto);
        var sortExpression = BuildSortExpression(queryDto);
        
        // IncludeDeleted is passed to the repository as well as being built into the predicate.
        var entities = await _repository.QueryAsync(predicate, sortExpression, queryDto.Skip, queryDto.Take, queryDto.IncludeDeleted);
        return entities.Select(e => e.Adapt<TDto>()).ToList();
    }

    /// <summary>
    /// 根据查询条件分页获取实体列表
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>分页实体列表</returns>
    public virtual async Task<PagedDto<TDto>> QueryPagedListAsync(QueryDto queryDto)
    {
        var predicate = BuildQueryExpression(queryDto);
        var sortExpression = BuildSortExpression(queryDto);
        
        // The repository returns the page and the total together; the total counts all matching
        // rows, not just this page.
        var (entities, total) = await _repository.QueryPagedAsync(predicate, sortExpression, queryDto.Skip, queryDto.Take, queryDto.IncludeDeleted);

        var dtos = entities.Select(e => e.Adapt<TDto>()).ToList();

        return new PagedDto<TDto>(dtos, total, queryDto.PageIndex, queryDto.PageSize);
    }

    /// <summary>
    /// 根据查询条件获取实体数量
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>实体数量</returns>
    public virtual async Task<int> GetCountAsync(QueryDto queryDto)
    {
        // The count uses only the filter predicate; sorting and Skip/Take play no part.
        var predicate = BuildQueryExpression(queryDto);
        return await _repository.CountAsync(predicate, queryDto.IncludeDeleted);
    }

    /// <summary>
    /// 根据查询条件查询实体列表（返回实体）
    /// </summary>
    /// <param name="query">查询DTO</param>
    /// <returns>实体列表</returns>
    public virtual async Task<List<TEntity>> QueryAsync(QueryDto query)
    {
        var predicate = BuildQueryExpression(query);
        var sortExpression = BuildSortExpression(query);
        
        return await _repository.QueryAsync(predicate, sortExpression, query.Skip, query.Take, query.IncludeDeleted);
    }

    /// <summary>
    /// 根据查询条件分页查询实体列表（返回实体）
    /// </summary>
    /// <param name="query">查询DTO</param>
    /// <returns>分页实体列表</returns>
    public virtual async Task<PagedDto<TEntity>> QueryPagedAsync(QueryDto query)
    {
        var predicate = BuildQueryExpression(query);
        var sortExpression = BuildSortExpression(query);
        
        var (entities, total) = await _repository.QueryPagedAsync(predicate, sortExpression, query.Skip, query.Take, query.IncludeDeleted);

        // Unlike QueryPagedListAsync, the entities are returned as they are, without mapping to
        // TDto.
        return new PagedDto<TEntity>(entities, total, query.PageIndex, query.PageSize);
    }

    /// <summary>
    /// 根据查询条件获取实体数量
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>实体数量</returns>
    public virtual async Task<int> QueryCountAsync(QueryDto queryDto)
    {
        var predicate = BuildQueryExpression(queryDto);
        return await _repository.CountAsync(predicate, queryDto.IncludeDeleted);
    }

    /// <summary>
    /// 构建查询表达式
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>查询表达式</returns>
    protected virtual Expression<Func<TEntity, bool>>? BuildQueryExpression(QueryDto queryDto)
    {
        if (queryDto.Filters == null || !queryDto.Filters.Any())
        {
            // With no filters, including deleted rows means no predicate at all, so nothing is
            // filtered out; otherwise only soft-deleted rows are excluded.
            return queryDto.IncludeDeleted ? null : x => !x.IsDeleted;
        }

        // The cast gives the conditional expression a single lambda type. The seed is either an
        // always-true check or the soft-delete check, and each filter is ANDed onto it.
        var predicate = queryDto.IncludeDeleted ? (Expression<Func<TEntity, bool>>)(x => true) : x => !x.IsDeleted;
        // The filters use the seed's own parameter, so every body binds to the same lambda.
        var parameter = predicate.Parameters[0];

        foreach (var filter in queryDto.Filters)
        {
            // Field is a member name resolved by reflection on TEntity; a name that TEntity does
            // not have makes Expression.Property throw an ArgumentException.
            var property = Expression.Property(parameter, filter.Field);
            // The constant takes the runtime type of Value, and the comparison operators need it
            // to match the property type. For example, an int property compared with a boxed long
            // makes Expression.Equal throw.
            var constant = Expression.Constant(filter.Value);

            Expression condition;
            
            switch (filter.Operator)
            {
                case FilterOperator.Eq:
                    condition = Expression.Equal(property, constant);
                    break;
                case FilterOperator.Ne:
                    condition = Expression.NotEqual(property, constant);
                    break;
                case FilterOperator.Gt:
                    condition = Expression.GreaterThan(property, constant);
                    break;
                case FilterOperator.Ge:
                    condition = Expression.GreaterThanOrEqual(property, constant);
                    break;
                case FilterOperator.Lt:
                    condition = Expression.LessThan(property, constant);
                    break;
                case FilterOperator.Le:
                    condition = Expression.LessThanOrEqual(property, constant);
                    break;
                case FilterOperator.Contains:
                    if (property.Type != typeof(string))
                    {
                        throw new ArgumentException($"Contains operator can only be used on string properties. Property {filter.Field} is of type {property.Type.Name}");
                    }
                    // string has several Contains overloads, so the one that takes a single string
                    // is picked by its parameter types.
                    var containsMethod = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) });
                    condition = Expression.Call(property, containsMethod!, constant);
                    break;
                case FilterOperator.StartsWith:
                    if (property.Type != typeof(string))
                    {
                        throw new ArgumentException($"StartsWith operator can only be used on string properties. Property {filter.Field} is of type {property.Type.Name}");
                    }
                    var startsWithMethod = typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) });
                    condition = Expression.Call(property, startsWithMethod!, constant);
                    break;
                case FilterOperator.EndsWith:
                    if (property.Type != typeof(string))
                    {
                        throw new ArgumentException($"EndsWith operator can only be used on string properties. Property {filter.Field} is of type {property.Type.Name}");
                    }
                    var endsWithMethod = typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) });
                    condition = Expression.Call(property, endsWithMethod!, constant);
                    break;
                case FilterOperator.In:
                    if (!(filter.Value is System.Collections.IEnumerable))
                    {
                        throw new ArgumentException($"In operator requires the value to be a collection. Value for property {filter.Field} is not a collection.");
                    }
                    // Picks the two-parameter Enumerable.Contains<T>(IEnumerable<T>, T) and closes
                    // it over the property type. Value must therefore be usable as IEnumerable of
                    // that type: a List<long> works for a long property, but a List<int> makes
                    // Expression.Call throw.
                    var containsMethodGeneric = typeof(Enumerable).GetMethods()
                        .First(m => m.Name == "Contains" && m.GetParameters().Length == 2);
                    var containsMethodGenericInstance = containsMethodGeneric.MakeGenericMethod(property.Type);
                    // This is a static call with the collection as the first argument, so the
                    // condition reads values.Contains(x.Field).
                    condition = Expression.Call(null, containsMethodGenericInstance, Expression.Constant(filter.Value), property);
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unsupported filter operator: {filter.Operator}");
            }

            // Each condition is ANDed onto the running body and reuses the seed's parameter. For
            // example, with IncludeDeleted false and the filters Status Eq 1 and Name Contains
            // "a", the result is x => !x.IsDeleted && x.Status == 1 && x.Name.Contains("a").
            predicate = Expression.Lambda<Func<TEntity, bool>>(
                Expression.AndAlso(predicate.Body, condition),
                predicate.Parameters);
        }

        return predicate;
    }

    /// <summary>
    /// 构建排序表达式
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>排序表达式</returns>
    protected virtual Expression<Func<TEntity, object>>? BuildSortExpression(QueryDto queryDto)
    {
        if (queryDto.Sorts == null || !queryDto.Sorts.Any())
        {
            // A null sort leaves the ordering to the repository.
            return null;
        }

        // 只支持单字段排序，如果需要多字段排序需要扩展
        var sort = queryDto.Sorts.First();
        // Only the Field of the first sort entry is read here; any further entries are ignored.
        var parameter = Expression.Parameter(typeof(TEntity), "x");
        var property = Expression.Property(parameter, sort.Field);
        // The conversion to object boxes value-type properties, so a property of any type fits
        // Func<TEntity, object>.
        var convert = Expression.Convert(property, typeof(object));
        
        return Expression.Lambda<Func<TEntity, object>>(convert, parameter);
    }

    /// <summary>
    /// 高级查询实体列表
    /// </summary>
    /// <param name="queryDto">查询DTO</param>
    /// <returns>分页DTO结果</returns>
    public virtual async Task<PagedDto<TDto>> AdvancedQueryAsync(QueryDto queryDto)
    {
        // The repository handles filtering, sorting and paging for the whole QueryDto. Only the
        // items are mapped here; the total, page index and page size are copied from the
        // repository's result.
        var result = await _repository.AdvancedQueryAsync(queryDto);
        
        return new PagedDto<TDto>(
            result.Items.Select(entity => entity.Adapt<TDto>()).ToList(),
            result.TotalCount,
            result.PageIndex,
            result.PageSize);
    }
}

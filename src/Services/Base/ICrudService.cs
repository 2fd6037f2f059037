using NorriLix.Core.Dtos;
using NorriLix.Server.Data.Dtos.Base;
using NorriLix.Server.Data.Dtos.Batch;
using NorriLix.Server.Data.Entities;
namespace NorriLix.Server.Services.Base;

/// <summary>
/// CRUD服务契约接口
/// 定义实体的基本增删改查操作的契约
/// </summary>
/// <typeparam name="TEntity">实体类型</typeparam>
/// <typeparam name="TDto">返回数据传输对象类型（如 UserDto）</typeparam>
/// <typeparam name="TCreateDto">创建数据传输对象类型（如 UserCreateDto）</typeparam>
/// <typeparam name="TUpdateDto">更新数据传输对象类型（如 UserUpdateDto）</typeparam>
public interface ICrudService<TEntity, TDto, TCreateDto, TUpdateDto> : IApplicationService
    where TEntity : EntityBase
    where TDto : DtoBase
{
    /// <summary>
    /// 根据ID获取实体
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>实体对象，如果不存在返回null</returns>
    Task<TDto> GetByIdAsync(long id);

    /// <summary>
    /// 分页获取实体列表
    /// </summary>
    /// <param name="queryDto">查询参数，包含分页、筛选、排序等信息</param>
    /// <returns>分页列表，包含数据列表和分页信息</returns>
    Task<PagedDto<TDto>> GetPagedListAsync(QueryDto queryDto);

    /// <summary>
    /// 获取所有实体列表（不推荐，仅用于小数据量场景）
    /// </summary>
    /// <param name="queryDto">查询条件（可选）</param>
    /// <returns>实体列表</returns>
    Task<List<TDto>> GetListAsync(QueryDto queryDto = null!);

    /// <summary>
    /// 创建实体
    /// </summary>
    /// <param name="createDto">创建参数</param>
    /// <returns>创建成功的实体</returns>
    Task<TDto> CreateAsync(TCreateDto createDto);

    /// <summary>
    /// 批量创建实体
    /// </summary>
    /// <param name="batchCreateDto">批量创建数据</param>
    /// <returns>操作结果</returns>
    Task<BatchOperationResultDto> CreateBatchAsync(BatchCreateDto<TCreateDto> batchCreateDto);

    /// <summary>
    /// 更新实体
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <param name="updateDto">更新参数</param>
    /// <returns>更新后的实体</returns>
    Task<TDto> UpdateAsync(long id, TUpdateDto updateDto);

    /// <summary>
    /// 批量更新实体
    /// </summary>
    /// <param name="batchUpdateDto">批量更新数据</param>
    /// <returns>操作结果</returns>
    Task<BatchOperationResultDto> UpdateBatchAsync(BatchUpdateDto<TUpdateDto> batchUpdateDto);

    /// <summary>
    /// 删除实体
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>删除成功返回true，实体不存在返回false</returns>
    Task<bool> DeleteAsync(long id);

    /// <summary>
    /// 批量删除实体
    /// </summary>
    /// <param name="batchDeleteDto">批量删除数据</param>
    /// <returns>操作结果</returns>
    Task<BatchOperationResultDto> DeleteBatchAsync(BatchDeleteDto batchDeleteDto);

    /// <summary>
    /// 检查实体是否存在
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>存在返回true，不存在返回false</returns>
    Task<bool> ExistsAsync(long id);

    /// <summary>
    /// 获取实体总数
    /// </summary>
    /// <param name="queryDto">查询条件</param>
    /// <returns>实体总数</returns>
    Task<int> GetCountAsync(QueryDto queryDto);

    /// <summary>
    /// 使用QueryDto进行条件查询
    /// </summary>
    /// <param name="query">查询条件</param>
    /// <returns>实体列表</returns>
    Task<List<TEntity>> QueryAsync(QueryDto query);

    /// <summary>
    /// 使用QueryDto进行分页查询
    /// </summary>
    /// <param name="query">查询条件</param>
    /// <returns>分页结果</returns>
    Task<PagedDto<TEntity>> QueryPagedAsync(QueryDto query);

    /// <summary>
    /// 统计满足条件的记录数
    /// </summary>
    /// <param name="query">查询条件</param>
    /// <returns>记录数</returns>
    Task<long> CountAsync(QueryDto query);

    /// <summary>
    /// 高级查询 - 支持复杂查询条件、多字段排序和分页
    /// </summary>
    /// <param name="queryDto">查询参数</param>
    /// <returns>分页结果</returns>
    Task<PagedDto<TDto>> AdvancedQueryAsync(QueryDto queryDto);
}

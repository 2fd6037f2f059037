/*
 * Generic REST controller that maps HTTP verbs onto an ICrudService one to one. Each action awaits
 * a single service call and wraps the result with the base-class helpers. Any exception becomes a
 * logged 500 response through HandleException. A null result from get or update, and false from
 * delete, become 404 with a ResponseDto error body. Derived controllers supply the concrete
 * service and DTO types and inherit every route under api/[controller].
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NorriLix.Core.Dtos;
using NorriLix.Server.Data.Dtos.Base;
using NorriLix.Server.Data.Dtos.Batch;
using NorriLix.Server.Data.Entities;
using NorriLix.Server.Services.Base;

namespace NorriLix.Server.WebApi.Controllers;

/// <summary>
/// CRUD控制器基类
/// </summary>
/// <typeparam name="TService">服务类型</typeparam>
/// <typeparam name="TEntity">实体类型</typeparam>
/// <typeparam name="TDto">DTO类型</typeparam>
/// <typeparam name="TCreateDto">创建DTO类型</typeparam>
/// <typeparam name="TUpdateDto">更新DTO类型</typeparam>
public abstract class CrudControllerBase<TService, TEntity, TDto, TCreateDto, TUpdateDto> : ApiControllerBase
    where TService : ICrudService<TEntity, TDto, TCreateDto, TUpdateDto>
    where TEntity : EntityBase
    where TDto : DtoBase
    where TCreateDto : class
    where TUpdateDto : class
{
    protected readonly TService Service;

    protected CrudControllerBase(TService service, ILogger logger) : base(logger)
    {
        Service = service;
    }

    /// <summary>
    /// 根据ID获取实体
    /// </summary>
    [HttpGet("{id}")]
    public virtual async Task<IActionResult> GetByIdAsync(long id)
    {
        // Every action catches its own exceptions, so errors from the service never reach
        // GlobalExceptionFilter; they are logged here with the operation name and returned as 500.
        try
        {
            var result = await Service.GetByIdAsync(id);
            // A missing record comes back from the service as null and is answered with 404 rather
            // than a success body holding null.
            if (result == null)
            {
                return NotFound(ResponseDto.CreateError("记录不存在", 404));
            }
            return Success(result);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "获取记录");
        }
    }

    /// <summary>
    /// 分页查询
    /// </summary>
    [HttpGet]
    public virtual async Task<IActionResult> GetPagedListAsync([FromQuery] QueryDto query)
    {
        try
        {
            var result = await Service.GetPagedListAsync(query);
            // PagedSuccess keeps the PagedDto intact, so the paging data travels as the data of
            // the ResponseDto.
            return PagedSuccess(result);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "分页查询");
        }
    }

    /// <summary>
    /// 查询列表（不分页）
    /// </summary>
    [HttpGet("list")]
    public virtual async Task<IActionResult> GetListAsync([FromQuery] QueryDto query)
    {
        try
        {
            // GET list and GET count share a path shape with GET {id}. ASP.NET Core routing
            // prefers literal segments, so "list" and "count" never reach GetByIdAsync.
            var result = await Service.GetListAsync(query);
            return Success(result);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "获取列表");
        }
    }

    /// <summary>
    /// 高级查询
    /// </summary>
    [HttpPost("advanced-query")]
    public virtual async Task<IActionResult> AdvancedQueryAsync([FromBody] QueryDto queryDto)
    {
        try
        {
            // Takes the same QueryDto as the GET endpoints, but binds it from the JSON body of a
            // POST instead of the query string.
            var result = await Service.AdvancedQueryAsync(queryDto);
            return Success(result);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "高级查询");
        }
    }

    /// <summary>
    /// 创建记录
    /// </summary>
    [HttpPost]
    public virtual async Task<IActionResult> CreateAsync([FromBody] TCreateDto createDto)
    {
        try
        {
            var result = await Service.CreateAsync(createDto);
            return Success(result, "创建成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "创建记录");
        }
    }

    /// <summary>
    /// 批量创建记录
    /// </summary>
    [HttpPost("batch")]
    public virtual async Task<IActionResult> CreateBatchAsync([FromBody] BatchCreateDto<TCreateDto> batchCreateDto)
    {
        try
        {
            // The whole BatchCreateDto goes to the service, which decides how the batch is
            // written; the controller only reports the result.
            var result = await Service.CreateBatchAsync(batchCreateDto);
            return Success(result, "批量创建成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "批量创建记录");
        }
    }

    /// <summary>
    /// 更新记录
    /// </summary>
    [HttpPut("{id}")]
    public virtual async Task<IActionResult> UpdateAsync(long id, [FromBody] TUpdateDto updateDto)
    {
        try
        {
            // id comes from the route and updateDto from the body; a null result from the service
            // is treated as not found.
            var result = await Service.UpdateAsync(id, updateDto);
            if (result == null)
            {
                return NotFound(ResponseDto.CreateError("记录不存在", 404));
            }
            return Success(result, "更新成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "更新记录");
        }
    }

    /// <summary>
    /// 批量更新记录
    /// </summary>
    [HttpPut("batch")]
    public virtual async Task<IActionResult> UpdateBatchAsync([FromBody] BatchUpdateDto<TUpdateDto> batchUpdateDto)
    {
        try
        {
            var result = await Service.UpdateBatchAsync(batchUpdateDto);
            return Success(result, "批量更新成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "批量更新记录");
        }
    }

    /// <summary>
    /// 删除记录
    /// </summary>
    [HttpDelete("{id}")]
    public virtual async Task<IActionResult> DeleteAsync(long id)
    {
        try
        {
            // The service returns false when nothing was deleted, which maps to 404; true gives a
            // message-only success.
            var result = await Service.DeleteAsync(id);
            if (!result)
            {
                return NotFound(ResponseDto.CreateError("记录不存在", 404));
            }
            return Success("删除成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "删除记录");
        }
    }

    /// <summary>
    /// 批量删除记录
    /// </summary>
    [HttpDelete("batch")]
    public virtual async Task<IActionResult> DeleteBatchAsync([FromBody] BatchDeleteDto batchDeleteDto)
    {
        try
        {
            // BatchDeleteDto is read from the JSON body of the DELETE, and the literal batch route
            // takes precedence over {id}.
            var result = await Service.DeleteBatchAsync(batchDeleteDto);
            return Success(result, "批量删除成功");
        }
        catch (Exception ex)
        {
            return HandleException(ex, "批量删除记录");
        }
    }

    /// <summary>
    /// 检查记录是否存在
    /// </summary>
    [HttpHead("{id}")]
    public virtual async Task<IActionResult> ExistsAsync(long id)
    {
        try
        {
            var result = await Service.ExistsAsync(id);
            // HEAD answers with a bare 200 or 404 and no ResponseDto body, because HEAD responses
            // carry only a status and headers.
            return result ? Ok() : NotFound();
        }
        catch (Exception ex)
        {
            return HandleException(ex, "检查记录存在性");
        }
    }

    /// <summary>
    /// 获取记录总数
    /// </summary>
    [HttpGet("count")]
    public virtual async Task<IActionResult> GetCountAsync([FromQuery] QueryDto query)
    {
        try
        {
            // Count applies the same QueryDto filters as the list endpoints and returns the number
            // in a success response.
            var result = await Service.GetCountAsync(query);
            return Success(result);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "获取记录总数");
        }
    }
}

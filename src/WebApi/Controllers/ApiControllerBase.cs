/*
 * Base for API controllers that gives each derived controller the api/[controller] route and
 * [ApiController] behavior. It also supplies the caller's user id, name and tenant from claims,
 * plus helpers that wrap results in ResponseDto. Success and PagedSuccess send HTTP 200 and Error
 * sends 400. HandleException logs the exception and sends 500 with a generic message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NorriLix.Core.Dtos;
using System.Security.Claims;

namespace NorriLix.Server.WebApi.Controllers;

/// <summary>
/// API控制器基类
/// 提供统一的响应格式、错误处理、参数验证等功能
/// </summary>
[ApiController]
[Route("api/[controller]")]
public abstract class ApiControllerBase : ControllerBase
{
    protected readonly ILogger Logger;

    protected ApiControllerBase(ILogger logger)
    {
        Logger = logger;
    }

    /// <summary>
    /// 获取当前用户ID
    /// </summary>
    protected virtual long? CurrentUserId
    {
        get
        {
            // Reads the controller's User principal: "17" gives 17, while a missing or non-numeric
            // NameIdentifier gives null.
            var userIdClaim = User.FindFirst(ClaimTypes.NameIdentifier)?.Value;
            return long.TryParse(userIdClaim, out var userId) ? userId : null;
        }
    }

    /// <summary>
    /// 获取当前用户名
    /// </summary>
    protected virtual string? CurrentUserName => User.FindFirst(ClaimTypes.Name)?.Value;

    /// <summary>
    /// 获取当前租户ID
    /// </summary>
    protected virtual long? CurrentTenantId
    {
        get
        {
            // The same "TenantId" claim that TenantMiddleware adds when the request carries a
            // numeric tenant id.
            var tenantIdClaim = User.FindFirst("TenantId")?.Value;
            return long.TryParse(tenantIdClaim, out var tenantId) ? tenantId : null;
        }
    }

    /// <summary>
    /// 返回成功响应
    /// </summary>
    protected virtual IActionResult Success<T>(T data, string message = "操作成功")
    {
        return Ok(ResponseDto<T>.SuccessResult(data, message));
    }

    /// <summary>
    /// 返回成功响应（无数据）
    /// </summary>
    protected virtual IActionResult Success(string message = "操作成功")
    {
        return Ok(ResponseDto.CreateSuccess(message));
    }

    /// <summary>
    /// 返回错误响应
    /// </summary>
    protected virtual IActionResult Error(string message, int code = 400)
    {
        // The HTTP status always comes from BadRequest (400) and code only goes into the body, so
        // Error("x", 404) still answers 400 with 404 inside.
        return BadRequest(ResponseDto.CreateError(message, code));
    }

    /// <summary>
    /// 返回分页响应
    /// </summary>
    protected virtual IActionResult PagedSuccess<T>(PagedDto<T> pagedResult, string message = "查询成功")
    {
        return Ok(ResponseDto<PagedDto<T>>.SuccessResult(pagedResult, message));
    }

    /// <summary>
    /// 处理异常
    /// </summary>
    protected virtual IActionResult HandleException(Exception ex, string operation = "操作")
    {
        Logger.LogError(ex, "{Operation}发生异常", operation);
        // Only the operation name reaches the client, e.g. "创建记录失败，请稍后重试"; the exception details
        // stay in the log.
        return StatusCode(500, ResponseDto.CreateError($"{operation}失败，请稍后重试", 500));
    }
}

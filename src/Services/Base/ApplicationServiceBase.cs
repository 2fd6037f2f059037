/*
 * Gives application services a logger and the current request's user identity. Each property reads
 * a claim from HttpContext.User on every access, so its value follows the active request. Outside
 * a request, or when a claim is missing or not numeric, the property returns null. The Log helpers
 * pass straight through to the injected logger.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace NorriLix.Server.Services.Base;

/// <summary>
/// 应用服务基类
/// </summary>
public abstract class ApplicationServiceBase : IApplicationService
{
    protected readonly ILogger _logger;
    protected readonly IHttpContextAccessor _httpContextAccessor;

    protected ApplicationServiceBase(ILogger logger, IHttpContextAccessor httpContextAccessor)
    {
        _logger = logger;
        _httpContextAccessor = httpContextAccessor;
    }

    /// <summary>
    /// 当前用户ID
    /// </summary>
    public virtual long? CurrentUserId
    {
        get
        {
            // NameIdentifier is parsed as a long: a claim of "42" yields 42, while "abc" or a
            // missing claim yields null.
            var userIdClaim = _httpContextAccessor.HttpContext?.User?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
            return long.TryParse(userIdClaim, out var userId) ? userId : null;
        }
    }

    /// <summary>
    /// 当前用户名
    /// </summary>
    public virtual string? CurrentUserName => _httpContextAccessor.HttpContext?.User?.FindFirst(ClaimTypes.Name)?.Value;

    /// <summary>
    /// 当前租户ID
    /// </summary>
    public virtual long? CurrentTenantId
    {
        get
        {
            // Reads the custom "TenantId" claim, the same name TenantMiddleware adds from the
            // X-Tenant-Id header or the tenantId query value.
            var tenantIdClaim = _httpContextAccessor.HttpContext?.User?.FindFirst("TenantId")?.Value;
            return long.TryParse(tenantIdClaim, out var tenantId) ? tenantId : null;
        }
    }

    /// <summary>
    /// 记录信息日志
    /// </summary>
    protected virtual void LogInformation(string message, params object[] args)
    {
        _logger.LogInformation(message, args);
    }

    /// <summary>
    /// 记录警告日志
    /// </summary>
    protected virtual void LogWarning(string message, params object[] args)
    {
        _logger.LogWarning(message, args);
    }

    /// <summary>
    /// 记录错误日志
    /// </summary>
    protected virtual void LogError(Exception exception, string message, params object[] args)
    {
        _logger.LogError(exception, message, args);
    }
}

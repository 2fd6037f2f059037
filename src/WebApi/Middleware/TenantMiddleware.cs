/*
 * Middleware that turns a numeric tenant id from the request into a "TenantId" claim on the
 * current identity, where the base classes' CurrentTenantId reads it.
 */
using Microsoft.AspNetCore.Http;
using System.Security.Claims;

namespace NorriLix.Server.WebApi.Middleware;

/// <summary>
/// 多租户中间件
/// </summary>
public class TenantMiddleware
{
    private readonly RequestDelegate _next;

    public TenantMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        // 从请求头或查询参数中获取租户ID
        var tenantId = context.Request.Headers["X-Tenant-Id"].FirstOrDefault()
            ?? context.Request.Query["tenantId"].FirstOrDefault();

        // The X-Tenant-Id header wins over the tenantId query value, and a non-numeric value such
        // as "abc" adds no claim.
        if (!string.IsNullOrEmpty(tenantId) && long.TryParse(tenantId, out var tenantIdValue))
        {
            // 设置租户上下文
            var claims = context.User.Identity as ClaimsIdentity;
            // Only an identity that is a ClaimsIdentity gets the claim; otherwise the request
            // passes on unchanged.
            claims?.AddClaim(new Claim("TenantId", tenantIdValue.ToString()));
        }

        await _next(context);
    }
}

/*
 * Middleware that logs a start line and an end line for each request, tagging both with the same
 * short id. The end line adds the final status code and the elapsed time, which covers all later
 * pipeline work.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace NorriLix.Server.WebApi.Middleware;

/// <summary>
/// 请求日志中间件
/// </summary>
public class RequestLoggingMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<RequestLoggingMiddleware> _logger;

    public RequestLoggingMiddleware(RequestDelegate next, ILogger<RequestLoggingMiddleware> logger)
    {
        _next = next;
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        // "N" formats the GUID as 32 hex digits without hyphens, and the first 8 form the id, e.g.
        // "3f2a9c1b".
        var requestId = Guid.NewGuid().ToString("N")[..8];
        
        _logger.LogInformation("[{RequestId}] {Method} {Path} 开始处理", 
            requestId, context.Request.Method, context.Request.Path);

        try
        {
            await _next(context);
        }
        finally
        {
            // Runs in finally, so the completion line is written even when a later component
            // throws.
            stopwatch.Stop();
            _logger.LogInformation("[{RequestId}] {Method} {Path} 处理完成 - {StatusCode} ({ElapsedMs}ms)", 
                requestId, context.Request.Method, context.Request.Path, 
                context.Response.StatusCode, stopwatch.ElapsedMilliseconds);
        }
    }
}

/*
 * MVC exception filter that logs an unhandled action exception and replaces the response with a
 * status-500 ResponseDto. The reply carries a fixed message, so the exception text stays in the
 * log.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using NorriLix.Core.Dtos;

namespace NorriLix.Server.WebApi.Filters;

/// <summary>
/// 全局异常过滤器
/// </summary>
public class GlobalExceptionFilter : IExceptionFilter
{
    private readonly ILogger<GlobalExceptionFilter> _logger;

    public GlobalExceptionFilter(ILogger<GlobalExceptionFilter> logger)
    {
        _logger = logger;
    }

    public void OnException(ExceptionContext context)
    {
        _logger.LogError(context.Exception, "未处理的异常: {Message}", context.Exception.Message);

        var result = ResponseDto.CreateError("服务器内部错误，请稍后重试", 500);

        context.Result = new ObjectResult(result)
        {
            StatusCode = 500
        };

        // Marking the exception handled stops it from propagating, so the ObjectResult above is
        // what the client receives.
        context.ExceptionHandled = true;
    }
}

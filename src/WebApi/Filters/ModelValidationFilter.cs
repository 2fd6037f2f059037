/*
 * Action filter that stops an action before it runs when model binding or validation failed, and
 * returns a 400 ResponseDto listing every error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using NorriLix.Core.Dtos;

namespace NorriLix.Server.WebApi.Filters;

/// <summary>
/// 模型验证过滤器
/// </summary>
public class ModelValidationFilter : IActionFilter
{
    public void OnActionExecuting(ActionExecutingContext context)
    {
        if (!context.ModelState.IsValid)
        {
            var errors = context.ModelState
                .Where(x => x.Value?.Errors.Count > 0)
                .SelectMany(x => x.Value!.Errors)
                .Select(x => x.ErrorMessage)
                .ToList();

            // Messages from all fields are joined with "; ", so two errors A and B give "参数验证失败:
            // A; B".
            var errorMessage = string.Join("; ", errors);
            var result = ResponseDto.CreateError($"参数验证失败: {errorMessage}", 400);

            // Setting Result in OnActionExecuting short-circuits the pipeline, so the action
            // method is never called.
            context.Result = new BadRequestObjectResult(result);
        }
    }

    public void OnActionExecuted(ActionExecutedContext context)
    {
        // 不需要实现
    }
}

/*
 * Factory methods for the untyped response: success always carries code 200, an error carries the
 * code the caller passes, and both stamp Timestamp with local time from DateTime.Now, not UTC.
 */
using NorriLix.Server.WebApi.Models;

namespace NorriLix.Core.Dtos;

/// <summary>
/// 统一响应
/// </summary>
public class ResponseDto : ApiResponse
{
    /// <summary>
    /// 创建成功响应
    /// </summary>
    public static ResponseDto CreateSuccess(string message)
    {
        return new ResponseDto { Success = true, Message = message, Code = 200, Timestamp = DateTime.Now };
    }

    /// <summary>
    /// 创建错误响应
    /// </summary>
    public static ResponseDto CreateError(string message, int code)
    {
        return new ResponseDto { Success = false, Message = message, Code = code, Timestamp = DateTime.Now };
    }
}

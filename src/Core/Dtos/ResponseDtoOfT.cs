/*
 * Builds a typed success response holding the data, code 200 and a local-time timestamp; this type
 * offers only a success factory.
 */
using NorriLix.Server.WebApi.Models;

namespace NorriLix.Core.Dtos;

/// <summary>
/// 带数据的统一响应
/// </summary>
/// <typeparam name="T">数据类型</typeparam>
public class ResponseDto<T> : ApiResponse<T>
{
    /// <summary>
    /// 创建带数据的成功响应
    /// </summary>
    public static ResponseDto<T> SuccessResult(T data, string message)
    {
        return new ResponseDto<T> { Success = true, Message = message, Code = 200, Data = data, Timestamp = DateTime.Now };
    }
}

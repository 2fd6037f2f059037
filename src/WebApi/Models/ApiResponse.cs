using System;

namespace NorriLix.Server.WebApi.Models;

/// <summary>
/// API响应扩展
/// </summary>
public class ApiResponse
{
    /// <summary>
    /// 是否成功
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// 响应消息
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// 响应代码
    /// </summary>
    public int Code { get; set; }

    /// <summary>
    /// 响应时间戳
    /// </summary>
    public DateTime Timestamp { get; set; }
}

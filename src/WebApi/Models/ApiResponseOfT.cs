namespace NorriLix.Server.WebApi.Models;

/// <summary>
/// 泛型API响应
/// </summary>
/// <typeparam name="T">数据类型</typeparam>
public class ApiResponse<T> : ApiResponse
{
    /// <summary>
    /// 响应数据
    /// </summary>
    public T? Data { get; set; }
}

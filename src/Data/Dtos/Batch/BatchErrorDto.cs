namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量操作错误
/// </summary>
public class BatchErrorDto
{
    /// <summary>
    /// 出错项的位置
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// 错误消息
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// 错误详情
    /// </summary>
    public string? Details { get; set; }

    /// <summary>
    /// 出错项的数据
    /// </summary>
    public object? Data { get; set; }
}

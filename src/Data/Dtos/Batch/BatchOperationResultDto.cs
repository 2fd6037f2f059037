namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量操作结果
/// </summary>
public class BatchOperationResultDto
{
    /// <summary>
    /// 成功数量
    /// </summary>
    public int SuccessCount { get; set; }

    /// <summary>
    /// 失败数量
    /// </summary>
    public int FailureCount { get; set; }

    /// <summary>
    /// 总数量
    /// </summary>
    public int TotalCount => SuccessCount + FailureCount;

    /// <summary>
    /// 错误列表
    /// </summary>
    public List<BatchErrorDto> Errors { get; set; } = new();
}

namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量更新项
/// </summary>
/// <typeparam name="T">更新DTO类型</typeparam>
public class BatchUpdateItemDto<T>
{
    /// <summary>
    /// 记录ID
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 更新数据
    /// </summary>
    public T Data { get; set; } = default!;
}

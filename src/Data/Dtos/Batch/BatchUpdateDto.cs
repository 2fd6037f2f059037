namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量更新参数
/// </summary>
/// <typeparam name="T">更新DTO类型</typeparam>
public class BatchUpdateDto<T>
{
    /// <summary>
    /// 要更新的数据，每项带有记录ID
    /// </summary>
    public List<BatchUpdateItemDto<T>> Items { get; set; } = new();
}

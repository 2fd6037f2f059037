namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量创建参数
/// </summary>
/// <typeparam name="T">创建DTO类型</typeparam>
public class BatchCreateDto<T>
{
    /// <summary>
    /// 要创建的数据
    /// </summary>
    public List<T> Items { get; set; } = new();
}

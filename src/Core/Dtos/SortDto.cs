namespace NorriLix.Core.Dtos;

/// <summary>
/// 排序条件
/// </summary>
public class SortDto
{
    /// <summary>
    /// 字段名
    /// </summary>
    public string Field { get; set; } = string.Empty;

    /// <summary>
    /// 排序方向
    /// </summary>
    public SortDirection Direction { get; set; } = SortDirection.Ascending;
}

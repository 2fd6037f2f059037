namespace NorriLix.Core.Dtos;

/// <summary>
/// 查询参数
/// </summary>
public class QueryDto
{
    /// <summary>
    /// 页码（从1开始）
    /// </summary>
    public int PageIndex { get; set; } = 1;

    /// <summary>
    /// 每页数量
    /// </summary>
    public int PageSize { get; set; } = 20;

    /// <summary>
    /// 跳过数量
    /// </summary>
    public int Skip => (PageIndex - 1) * PageSize;

    /// <summary>
    /// 获取数量
    /// </summary>
    public int Take => PageSize;

    /// <summary>
    /// 关键词
    /// </summary>
    public string? Keyword { get; set; }

    /// <summary>
    /// 是否包含已删除
    /// </summary>
    public bool IncludeDeleted { get; set; }

    /// <summary>
    /// 过滤条件
    /// </summary>
    public List<FilterDto> Filters { get; set; } = new();

    /// <summary>
    /// 排序条件
    /// </summary>
    public List<SortDto> Sorts { get; set; } = new();
}

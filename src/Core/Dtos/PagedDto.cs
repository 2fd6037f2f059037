namespace NorriLix.Core.Dtos;

/// <summary>
/// 分页结果
/// </summary>
/// <typeparam name="T">数据类型</typeparam>
public class PagedDto<T>
{
    /// <summary>
    /// 初始化分页结果
    /// </summary>
    /// <param name="items">当前页数据</param>
    /// <param name="totalCount">总记录数</param>
    /// <param name="pageIndex">页码</param>
    /// <param name="pageSize">每页数量</param>
    public PagedDto(List<T> items, int totalCount, int pageIndex, int pageSize)
    {
        Items = items;
        TotalCount = totalCount;
        PageIndex = pageIndex;
        PageSize = pageSize;
    }

    /// <summary>
    /// 当前页数据
    /// </summary>
    public List<T> Items { get; }

    /// <summary>
    /// 总记录数
    /// </summary>
    public int TotalCount { get; }

    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex { get; }

    /// <summary>
    /// 每页数量
    /// </summary>
    public int PageSize { get; }
}

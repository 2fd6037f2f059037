namespace NorriLix.Server.Data.Dtos.Batch;

/// <summary>
/// 批量删除参数
/// </summary>
public class BatchDeleteDto
{
    /// <summary>
    /// 要删除的记录ID
    /// </summary>
    public List<long> Ids { get; set; } = new();

    /// <summary>
    /// 是否软删除
    /// </summary>
    public bool SoftDelete { get; set; } = true;
}

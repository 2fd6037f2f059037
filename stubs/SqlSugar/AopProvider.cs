// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 切面设置
/// </summary>
public class AopProvider
{
    /// <summary>
    /// 每条语句执行前调用，参数为SQL文本和其参数
    /// </summary>
    public Action<string, SugarParameter[]>? OnLogExecuting { get; set; }
}

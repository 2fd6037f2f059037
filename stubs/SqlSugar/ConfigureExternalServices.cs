// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// 外部服务配置
/// </summary>
public class ConfigureExternalServices
{
    /// <summary>
    /// 实体名称服务：为每个实体类型设置表名
    /// </summary>
    public Action<Type, EntityInfo>? EntityNameService { get; set; }
}

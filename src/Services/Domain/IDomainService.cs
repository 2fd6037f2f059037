namespace NorriLix.Server.Services.Domain;

/// <summary>
/// 领域服务接口
/// </summary>
public interface IDomainService
{
    /// <summary>
    /// 服务名称
    /// </summary>
    string ServiceName { get; }
}

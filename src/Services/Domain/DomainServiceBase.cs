/*
 * Base for domain services that holds an injected logger and offers logging helpers that forward
 * to it. ServiceName defaults to the runtime type name, so a subclass reports its own class name
 * unless it overrides the property.
 */
using Microsoft.Extensions.Logging;

namespace NorriLix.Server.Services.Domain;

/// <summary>
/// 领域服务基类
/// </summary>
public abstract class DomainServiceBase : IDomainService
{
    protected readonly ILogger _logger;

    protected DomainServiceBase(ILogger logger)
    {
        _logger = logger;
    }

    public virtual string ServiceName => GetType().Name;

    protected virtual void LogInformation(string message, params object[] args)
    {
        _logger.LogInformation(message, args);
    }

    protected virtual void LogWarning(string message, params object[] args)
    {
        _logger.LogWarning(message, args);
    }

    protected virtual void LogError(Exception exception, string message, params object[] args)
    {
        _logger.LogError(exception, message, args);
    }
}

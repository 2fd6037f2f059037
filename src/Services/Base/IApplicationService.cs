/*
 * Exposes the current caller's user id, user name and tenant id, each possibly null.
 */
namespace NorriLix.Server.Services.Base;

public interface IApplicationService
{
    long? CurrentUserId { get; }
    string? CurrentUserName { get; }
    long? CurrentTenantId { get; }
}

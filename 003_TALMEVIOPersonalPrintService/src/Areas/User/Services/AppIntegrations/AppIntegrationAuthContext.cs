using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

/// <summary>
/// Holds context data for a single attempt to authenticate a user with a app integration.
/// </summary>
public class AppIntegrationAuthContext
{
    public AppIntegration Integration { get; init; } = null!;

    public CancellationToken CancellationToken { get; init; }

    /// <summary>
    /// Optional callback that receives progress updates. When it is unset, notifications do
    /// nothing.
    /// </summary>
    public Func<AuthenticationProgress, string?, Task>? OnProgressChanged { get; init; }

    /// <summary>
    /// Notifies any listeners of changes to the auth progress via the <see cref="OnProgressChanged"/> delegate.
    /// </summary>
    /// <param name="progress"></param>
    /// <param name="detail"></param>
    public async Task NotifyProgressChangedAsync(AuthenticationProgress progress, string? detail = null)
    {
        if (OnProgressChanged == null)
        {
            return;
        }

        // Awaited inline, so a slow or throwing listener delays or fails the authentication flow
        // itself.
        await OnProgressChanged(progress, detail);
    }
}

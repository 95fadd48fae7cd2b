using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

public static class ApplicationBuilderExtensions
{
    /// <summary>
    /// Signs the user out when the authentication method or its authority changes in the
    /// configuration, since the stored ticket was issued under the old one.
    /// </summary>
    public static IApplicationBuilder UseAuthenticationConfigMonitor(this IApplicationBuilder app)
    {
        var monitor = app.ApplicationServices.GetRequiredService<IAuthenticationConfigChangeMonitor>();
        var stateProvider = app.ApplicationServices.GetRequiredService<PersistentAuthenticationStateProvider>();
        var logger = app.ApplicationServices.GetRequiredService<ILogger<IAuthenticationConfigChangeMonitor>>();

        monitor.AuthenticationConfigChanged += async (_, e) =>
        {
            if (e.ChangeType is not (AuthConfigChangeType.MethodChanged or AuthConfigChangeType.AuthorityChanged))
            {
                return;
            }

            try
            {
                logger.LogInformation("Authentication configuration changed ({ChangeType}); signing out", e.ChangeType);
                await stateProvider.ClearAuthenticationTicketAsync();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to sign out after an authentication configuration change");
            }
        };

        return app;
    }

    /// <summary>
    /// Once the host has started, loads the stored sign-in; when there is none and single sign-on
    /// is configured and supported, signs the user in silently and stores the ticket.
    /// </summary>
    public static IApplicationBuilder UseAuthenticateState(this IApplicationBuilder app)
    {
        var services = app.ApplicationServices;
        services.GetRequiredService<IHostApplicationLifetime>().ApplicationStarted.Register(async () =>
        {
            var logger = services.GetRequiredService<ILogger<IAuthenticationService>>();
            try
            {
                var stateProvider = services.GetRequiredService<PersistentAuthenticationStateProvider>();
                var state = await stateProvider.GetAuthenticationStateAsync();
                if (state.User.Identity?.IsAuthenticated == true)
                {
                    return;
                }

                var loginConfig = services.GetService<IOptionsMonitor<LoginConfiguration>>()?.CurrentValue;
                var authenticationService = services.GetRequiredService<IAuthenticationService>();
                if (loginConfig?.AttemptSingleSignOn != true || !authenticationService.IsSingleSignOnSupported)
                {
                    return;
                }

                logger.LogInformation("Attempting single sign-on at startup");
                var result = await authenticationService.AttemptSingleSignOnAsync();
                if (result.Succeeded)
                {
                    await stateProvider.SetAuthenticationTicketAsync(result.Ticket!);
                }
                else
                {
                    logger.LogWarning(result.Failure, "Single sign-on at startup failed");
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to establish the authentication state at startup");
            }
        });

        return app;
    }
}

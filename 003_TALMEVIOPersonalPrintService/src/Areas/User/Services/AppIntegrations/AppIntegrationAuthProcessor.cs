using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

/// <summary>
/// Handles receiving a request for authenticating with an app integration and delegating to the corresponding registered
/// <see cref="IAppIntegrationAuthMethod"/> that handles the actual authentication process.
/// </summary>
public class AppIntegrationAuthProcessor
{
    private readonly IAppIntegrationsSource _source;

    /// <summary>
    /// The registered app authentication methods.
    /// </summary>
    private readonly List<IAppIntegrationAuthMethod> _methods;

    /// <summary>
    /// Methods are matched by app type, and when more than one is registered for a type, the first
    /// in registration order wins.
    /// </summary>
    public AppIntegrationAuthProcessor(IEnumerable<IAppIntegrationAuthMethod> methods, IAppIntegrationsSource source)
    {
        _source = source;
        _methods = methods.ToList();
    }

    /// <summary>
    /// Processes a request to authenticate with an app integration by delegating to the corresponding registered
    /// <see cref="IAppIntegrationAuthMethod"/> that handles the actual authentication process.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public async Task<AppIntegrationUserSettings?> AuthenticateAsync(AppIntegrationAuthContext context)
    {
        // Handle the request for the corresponding auth method for this integrations authentication method.
        var supportedMethod = _methods.FirstOrDefault(x => x.AppIntegrationType == context.Integration.AppType);

        // An integration without an app id fails before any method runs, because registration
        // needs that id.
        if (string.IsNullOrEmpty(context.Integration.AppId))
        {
            await context.NotifyProgressChangedAsync(AuthenticationProgress.AuthenticationFailed, "Invalid app integration");
            return null;
        }

        if (supportedMethod == null)
        {
            await context.NotifyProgressChangedAsync(AuthenticationProgress.AuthenticationFailed, "No matching authentication method registered for integration type");
            return null;
        }

        var updateRequest = await supportedMethod.AuthenticateAsync(context);
        // A null result is returned without a failure notification, so the method itself is
        // expected to have reported its own failure.
        if (updateRequest == null)
        {
            return null;
        }

        // Once the user has submitted supplied the required authentication information for the identity service, register
        // the integration and user with the source.
        await context.NotifyProgressChangedAsync(AuthenticationProgress.RegisterAppIntegration);

        // Registration happens only after the method has produced an update request, so a failed
        // login never registers anything.
        var userSettings = await _source.RegisterAppIntegrationAsync(context.Integration.AppId, updateRequest);

        // A failed registration is reported to listeners while null is still returned to the
        // caller.
        if (userSettings == null)
        {
            await context.NotifyProgressChangedAsync(AuthenticationProgress.RegistrationFailed);
        }

        return userSettings;
    }
}

/*
 * Finds a default login id by trying the configured login id methods in order and returning the
 * first successful id, or null when none succeeds. Methods that report remote authentication are
 * skipped, so no sign-on or login prompt can happen here. Each remaining method is called with
 * action None and no retry, and one that throws is logged before the next is tried.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class DefaultRemoteLoginIdProvider : IDefaultRemoteLoginIdProvider
{
    private readonly IOptionsMonitor<LoginConfiguration> _config;
    private readonly ILogger<DefaultRemoteLoginIdProvider> _logger;
    private readonly Func<LoginIdMethodType, ILoginIdMethod> _methodFunc;

    public DefaultRemoteLoginIdProvider(Func<LoginIdMethodType, ILoginIdMethod> methodFunc,
        IOptionsMonitor<LoginConfiguration> config, ILogger<DefaultRemoteLoginIdProvider> logger)
    {
        _methodFunc = methodFunc;
        _config = config;
        _logger = logger;
    }

    public async Task<string> GetDefaultRemoteLoginIdAsync()
    {
        var loginConfig = _config.CurrentValue ?? new LoginConfiguration();
        foreach (var loginIdConfig in loginConfig.LoginIdMethods)
        {
            // Each attempt's log entries carry the method name through this scope.
            using (_logger.WithProperty("loginIdMethod", loginIdConfig.Method.ToString()).BeginScope())
            {
                // The factory registered in AddDesktopClientSecurity maps the type to an
                // implementation, wrapping File, MacDefaults and WindowsRegistry in a cache.
                var loginIdMethod = _methodFunc(loginIdConfig.Method);
                if (loginIdMethod.IsRemotelyAuthenticated)
                {
                    continue;
                }

                try
                {
                    _logger.LogTrace("Attempting to determine default value for remote login ID");
                    var loginId =
                        await loginIdMethod.GetLoginIdAsync(ActionRequiringRemoteAuth.None, loginIdConfig.Config, false);
                    if (loginId.IsSuccess)
                    {
                        _logger.WithProperty("loginId", loginId.LoginId)
                            .LogTrace("Successfully determined default value for remote login ID");
                        return loginId.LoginId;
                    }

                    _logger.LogTrace("Could not determine default value for remote login ID");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to determine default value for remote login ID");
                }
            }
        }

        return null;
    }
}

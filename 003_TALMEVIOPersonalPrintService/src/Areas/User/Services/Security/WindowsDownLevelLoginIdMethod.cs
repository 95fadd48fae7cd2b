/*
 * On Windows, builds a login id from the process environment's domain and user names; other
 * platforms get an empty result.
 */
using System.Runtime.InteropServices;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class WindowsDownLevelLoginIdMethod : ILoginIdMethod
{
    private readonly ILogger<WindowsDownLevelLoginIdMethod> _logger;

    public WindowsDownLevelLoginIdMethod(ILogger<WindowsDownLevelLoginIdMethod> logger)
    {
        _logger = logger;
    }

    public bool IsRemotelyAuthenticated => false;

    public LoginIdMethodType MethodType => LoginIdMethodType.WindowsDownLevelLogonName;
    public Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            _logger.WithProperty("currentPlatform", RuntimeInformation.OSDescription).LogDebug("Skipping Windows down level login id method due to platform");
            return Task.FromResult(new LoginIdResult());
        }
        return Task.FromResult(new LoginIdResult
        {
            LoginId = Environment.UserDomainName + @"\" + Environment.UserName,
            Method = new LoginIdMethod { Config = config, Method = LoginIdMethodType.WindowsDownLevelLogonName }
        });
    }
}

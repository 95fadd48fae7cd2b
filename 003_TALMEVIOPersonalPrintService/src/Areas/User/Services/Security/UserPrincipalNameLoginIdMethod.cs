/*
 * On Windows, takes the current user's name in user principal name format as the login id; other
 * platforms get an empty result without any lookup.
 */
using System.Runtime.InteropServices;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.Win32;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class UserPrincipalNameLoginIdMethod : ILoginIdMethod
{
    private readonly ILogger<UserPrincipalNameLoginIdMethod> _logger;

    public UserPrincipalNameLoginIdMethod(ILogger<UserPrincipalNameLoginIdMethod> logger)
    {
        _logger = logger;
    }

    public bool IsRemotelyAuthenticated => false;

    public LoginIdMethodType MethodType => LoginIdMethodType.WindowsUserPrincipalName;

    /// <summary>
    /// The work is synchronous, so results are wrapped with Task.FromResult.
    /// </summary>
    public Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry)
    {
        var result = new LoginIdResult();
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            _logger.WithProperty("currentPlatform", RuntimeInformation.OSDescription).LogDebug("Skipping Windows user principal name login id method due to platform");
            return Task.FromResult(result);
        }

        try
        {
            result.LoginId = UserName.GetUserName(ExtendedNameFormat.NameUserPrincipal);
            // A null or empty name is still returned unchanged; it only skips the success log.
            if (!string.IsNullOrEmpty(result.LoginId))
            {
                _logger.WithProperty("loginId", result.LoginId).LogDebug("Successfully determined login id via Windows user principal name");
            }
        }
        catch (Exception ex)
        {
            // An exception leaves LoginId unset and is logged at error level instead of being
            // thrown to the caller.
            _logger.LogError(ex, "Failed to retrieve user principal name");
        }

        return Task.FromResult(result);
    }
}

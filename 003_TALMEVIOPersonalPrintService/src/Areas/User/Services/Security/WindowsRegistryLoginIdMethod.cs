/*
 * On Windows, reads the login id from a configured registry hive, view, key and value name and
 * returns it as text. A missing key, a missing value or an exception ends in a result without a
 * usable login id, logged as an error.
 */
using System.Runtime.InteropServices;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class WindowsRegistryLoginIdMethod : ILoginIdMethod
{
    private readonly ILogger<WindowsRegistryLoginIdMethod> _logger;

    public WindowsRegistryLoginIdMethod(ILogger<WindowsRegistryLoginIdMethod> logger)
    {
        _logger = logger;
    }

    public bool IsRemotelyAuthenticated => false;

    public LoginIdMethodType MethodType => LoginIdMethodType.WindowsRegistry;

    public Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            _logger.WithProperty("currentPlatform", RuntimeInformation.OSDescription).LogDebug("Skipping Windows Registry login id method due to non-Windows platform");
            return Task.FromResult(new LoginIdResult());
        }

        // Without parsed configuration, a default-constructed config is used, so the read still
        // runs with that type's defaults.
        var cfg = config.ParseConfig<WindowsRegistryLoginIdConfig>() ?? new WindowsRegistryLoginIdConfig();
        // Hive, view, key and value name are attached to every log entry until the method returns,
        // including the catch block.
        using var loggingScope = _logger.WithProperty("hive", cfg.Hive.ToString()).WithProperty("view", cfg.View.ToString()).WithProperty("key", cfg.Key).WithProperty("value", cfg.Value).BeginScope();
        try
        {
            _logger.LogTrace("Attempting to retrieve login id from Windows registry");

            using var baseKey = RegistryKey.OpenBaseKey(cfg.Hive, cfg.View);
            // A missing key gives null here, which the null-conditional below turns into a null
            // value rather than an exception.
            using var key = baseKey.OpenSubKey(cfg.Key);
            // An empty value name reads the key's default value; non-string data goes through
            // ToString, so a DWORD of 42 becomes "42".
            var value = key?.GetValue(cfg.Value ?? string.Empty)?.ToString();
            if (string.IsNullOrEmpty(value))
            {
                _logger.LogError("No login id found in Windows registry");
            }
            else
            {
                _logger.WithProperty("loginId", value).LogDebug("Successfully determined login id from Windows registry");
            }
            return Task.FromResult(new LoginIdResult { LoginId = value });
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to read registry");
            return Task.FromResult(new LoginIdResult());
        }
    }
}

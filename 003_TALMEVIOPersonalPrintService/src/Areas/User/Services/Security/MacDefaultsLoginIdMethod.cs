/*
 * Reads a login id on macOS by running the defaults tool with a configured domain and key, and
 * returns the first line of its output. On other platforms, without parsed configuration, or when
 * the process fails to start, exits non-zero or throws, LoginId stays unset or null so a caller
 * can try another method.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class MacDefaultsLoginIdMethod : ILoginIdMethod
{
    private readonly ILogger<MacDefaultsLoginIdMethod> _logger;

    public MacDefaultsLoginIdMethod(ILogger<MacDefaultsLoginIdMethod> logger)
    {
        _logger = logger;
    }

    public bool IsRemotelyAuthenticated => false;

    public LoginIdMethodType MethodType => LoginIdMethodType.MacDefaults;

    public async Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry)
    {
        var result = new LoginIdResult();
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            _logger.WithProperty("currentPlatform", RuntimeInformation.OSDescription).LogDebug("Skipping macOS defaults login id method due to non-Mac platform");
            return result;
        }

        var defaultsConfig = config.ParseConfig<MacDefaultsLoginIdConfig>();
        if (defaultsConfig == null)
        {
            _logger.LogError("No configuration available for the macOS defaults login id method");
            return result;
        }
        // This quoted string only feeds log properties; the process receives its arguments
        // separately through ArgumentList, so no shell quoting applies.
        var args = $"read \"{defaultsConfig.Domain}\" \"{defaultsConfig.Key}\"";
        try
        {
            _logger.WithProperty("args", args).LogTrace("Executing defaults command");

            var processStartInfo = new ProcessStartInfo
            {
                FileName = "defaults",
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true
            };
            processStartInfo.ArgumentList.Add("read");
            // A null domain or key becomes an empty argument rather than being dropped, keeping
            // argument positions fixed.
            processStartInfo.ArgumentList.Add(defaultsConfig.Domain ?? string.Empty);
            processStartInfo.ArgumentList.Add(defaultsConfig.Key ?? string.Empty);

            using var proc = System.Diagnostics.Process.Start(processStartInfo);
            if (proc == null)
            {
                _logger.LogError("Failed to start the defaults command");
                return result;
            }

            var sb = new StringBuilder();
            // The handler must be attached before BeginOutputReadLine starts reading; a null Data
            // marks end of stream and is skipped.
            proc.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    sb.AppendLine(e.Data);
                }
            };
            proc.BeginOutputReadLine();

            await proc.WaitForExitAsync();
            _logger.WithProperty("output", sb.ToString()).LogTrace("Received defaults command output");

            if (proc.ExitCode != 0)
            {
                _logger.WithProperty("exitCode", proc.ExitCode).WithProperty("args", args).LogError("defaults command exited with error");
                result.LoginId = null;
                return result;
            }

            // AppendLine rebuilds lines with Environment.NewLine, so splitting on it recovers
            // them: output "user1\n" gives "user1". Empty output yields an empty string, not null.
            result.LoginId = sb.ToString().Split(Environment.NewLine).FirstOrDefault()?.Trim();
            _logger.WithProperty("loginId", result.LoginId).LogInformation("Successfully determined login ID via defaults command");
        }
        catch (Exception ex)
        {
            // A missing defaults executable also ends up here, leaving LoginId unset.
            _logger.WithProperty("args", args).LogError(ex, "Error executing defaults command");
        }

        return result;
    }
}

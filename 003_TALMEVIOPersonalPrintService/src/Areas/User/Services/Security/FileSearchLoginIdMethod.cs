/*
 * Reads a login ID from a local file by finding the first line that matches a configured regular
 * expression and taking that line's first capture group. GetLoginIdAsync parses the config
 * dictionary and returns the freshly created result early, after logging, when Platform is None,
 * the current OS lacks its flag, the file is absent or the pattern is invalid. The file is scanned
 * line by line, so a pattern spanning lines cannot match. Read failures are logged instead of
 * thrown.
 */
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using static TALMEVIO.Logging.Structured.StructuredLogBuilderExtensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class FileSearchLoginIdMethod : ILoginIdMethod
{
    private readonly ILogger<FileSearchLoginIdMethod> _logger;

    public FileSearchLoginIdMethod(ILogger<FileSearchLoginIdMethod> logger)
    {
        this._logger = logger;
    }

    public bool IsRemotelyAuthenticated => false;

    public LoginIdMethodType MethodType => LoginIdMethodType.File;

    public async Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry)
    {
        var result = new LoginIdResult();
        // A null parse falls back to a default config, so the later steps never see a null config.
        var fileConfig = config.ParseConfig<FileSearchLoginIdConfig>() ?? new FileSearchLoginIdConfig();

        if (fileConfig.Platform == FileSearchLoginIdPlatform.None)
        {
            _logger.LogError("Skipping read of login id from file due to Platform = None");
            return result;
        }

        //Check Platform
        if ((RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && !fileConfig.Platform.HasFlag(FileSearchLoginIdPlatform.Windows)) ||
            (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) && !fileConfig.Platform.HasFlag(FileSearchLoginIdPlatform.Linux)) ||
            (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && !fileConfig.Platform.HasFlag(FileSearchLoginIdPlatform.Mac)))
        {
            // Reached when the OS is Windows, Linux or OSX but its flag is missing. Any other OS
            // passes through.
            _logger.WithProperty("supportedPlatform", fileConfig.Platform.ToString())
                .WithProperty("currentPlatform", RuntimeInformation.OSDescription)
                .LogDebug("Skipping read of login ID due to platform");
            return result;
        }


        // Attaches path and regex to every log entry written until the method returns.
        using var logContext = _logger.WithProperty("path", fileConfig.Path).WithProperty("regex", fileConfig.Regex).BeginScope();

        if (!File.Exists(fileConfig.Path))
        {
            _logger.LogError("Cannot read login id from file that does not exist");
            return result;
        }

        Regex regex;
        try
        {
            // A malformed pattern throws here. The exception is logged and the method returns, so
            // it never reaches the caller.
            regex = new Regex(fileConfig.Regex);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Cannot read login id from file due to invalid regex");
            return result;
        }

        // FileShare.ReadWrite lets the file be read while another process holds it open for
        // writing.
        try
        {
            //https://stackoverflow.com/a/3386122
            await using var fs = new FileStream(fileConfig.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true);

            using (var reader = new StreamReader(fs))
            {
                _logger.LogDebug("Searching file for regex to determine login id");
                bool matched = false;
                var lineNum = 1;
                // The loop ends when ReadLineAsync returns null at end of file.
                while (await reader.ReadLineAsync() is { } line)
                {
                    var match = regex.Match(line);
                    if (match.Success)
                    {
                        _logger.WithProperty("line", lineNum).LogDebug("Login id regex match found");
                        matched = true;
                        // Groups[0] is the whole match, so a count above 1 means a capture group
                        // exists. For example, user=(\w+) applied to "user=bob" yields "bob".
                        if (match.Groups.Count > 1)
                        {
                            result.LoginId = match.Groups[1].Value;
                        }
                        else
                        {
                            _logger.LogError("No capture group defined in regex");
                        }

                        // Only the first matching line counts. If the pattern has no group, the
                        // search still stops and LoginId stays unset.
                        break;
                    }

                    // The line number is 1-based and is used only for logging.
                    lineNum++;
                }

                if (!matched)
                {
                    _logger.LogDebug("No match found in file for regex");
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to read login id from file");
        }

        return result;
    }
}

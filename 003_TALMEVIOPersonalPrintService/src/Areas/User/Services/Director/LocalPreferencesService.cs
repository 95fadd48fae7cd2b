/*
 * Keeps general preferences as JSON in a local file and throws FeatureNotLicensedException for
 * every print and scan preference call. The two file methods share one path and log within a scope
 * tagged with that path. Neither method lets file or JSON errors escape.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.IO;
using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class LocalPreferencesService : IPreferencesService
{
    private readonly ILogger<LocalPreferencesService> _logger;

    private const string PrintNotLicensed = "Secure Print preferences require the Personal Print Director";
    private const string ScanNotLicensed = "Secure Scan preferences require the Personal Print Director";

    public LocalPreferencesService(ILogger<LocalPreferencesService> logger)
    {
        _logger = logger;
    }

    public async Task<UserGeneralProfile> GetGeneralPreferencesAsync()
    {
        var path = PathHelper.GetPreferencesConfigPath();
        using var logContext = _logger.WithProperty("path", path).BeginScope();
        // A missing file is not an error; callers get a default profile.
        if (!File.Exists(path))
        {
            _logger.LogDebug("Preferences config file does not yet exist");
            return new UserGeneralProfile();
        }
        try
        {
            _logger.LogDebug("Loading preferences config file");
            // ReadWrite sharing lets the file be opened while another handle writes it.
            await using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true);
            var profile = await JsonSerializer.DeserializeAsync<UserGeneralProfile>(fs);
            // System.Text.Json returns null for a file whose content is the JSON literal null, so
            // this can be null.
            return profile;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to read preferences config file");
        }
        // Reached only after a read or parse failure, so callers cannot tell a broken file from an
        // empty one.
        return new UserGeneralProfile();
    }

    public async Task<UserGeneralProfile> SetGeneralPreferencesAsync(UserGeneralProfile prefs)
    {
        var path = PathHelper.GetPreferencesConfigPath();
        using var logContext = _logger.WithProperty("path", path).BeginScope();
        try
        {
            _logger.LogDebug("Saving preferences config file");
            // Create truncates any existing file, so a failed serialize can leave it partly
            // written.
            await using var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read, 4096, true);
            await JsonSerializer.SerializeAsync(fs, prefs);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to save preferences config file");
        }

        // Returns the input even when saving failed, so the result does not confirm persistence.
        return prefs;
    }

    public Task<UserPrintProfile> GetPrintPreferencesAsync()
    {
        throw new FeatureNotLicensedException(PrintNotLicensed);
    }

    public Task<UserScanProfile> GetScanPreferencesAsync()
    {
        throw new FeatureNotLicensedException(ScanNotLicensed);
    }

    public Task<UserPrintProfile> SetPrintPreferencesAsync(UserPrintProfile prefs)
    {
        throw new FeatureNotLicensedException(PrintNotLicensed);
    }

    public Task<UserScanProfile> SetScanPreferencesAsync(UserScanProfile prefs)
    {
        throw new FeatureNotLicensedException(ScanNotLicensed);
    }
}

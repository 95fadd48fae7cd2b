/*
 * Stores driver metadata as "<id>.json" files in the configured driver directory, or a managed
 * default, and gives the path for a driver's downloaded content alongside them. The constructor
 * creates the directory when it is missing; if that fails, it only logs a critical error, so the
 * repository is still constructed. IDs pass through ThrowOnInvalidId before they are turned into
 * file paths.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;

/// <summary>
/// Manages persistence of driver metadata.
/// </summary>
public class DriverRepository : JsonFileObjectRepository<ManagedDriver, string>, IDriverRepository
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DriverRepository"/> class.
    /// </summary>
    public DriverRepository(ILogger<DriverRepository> logger, IOptions<SystemServiceConfig> config, TimeProvider timeProvider)
        : base(GetDirectoryOrDefault(config), logger, timeProvider, ".json")
    {
        if (!Directory.Exists(BaseDirectory))
        {
            try
            {
                Directory.CreateDirectory(BaseDirectory);
            }
            catch (Exception e)
            {
                logger.WithProperty("directory", BaseDirectory)
                    .LogCritical(e, "Failed to create driver directory");
            }
        }
    }

    public string GetDriverDownloadPath(string id)
    {
        ThrowOnInvalidId(id);
        // The download path has no extension, so ID "abc" maps to "abc", next to its metadata file
        // "abc.json".
        return Path.Combine(BaseDirectory, id);
    }

    private static void ThrowOnInvalidId(string id)
    {
        ArgumentNullException.ThrowIfNull(id);
        // Whitespace-only IDs are rejected as well as empty ones, but the ID itself is not trimmed
        // before use.
        if (id.Trim().Length == 0)
        {
            throw new ArgumentException("Driver ID cannot be empty");
        }
    }
    
    private static string GetDirectoryOrDefault(IOptions<SystemServiceConfig>? config)
    {
        string? configDir = config?.Value?.DriverDirectory;
        if (string.IsNullOrEmpty(configDir))
        {
            configDir = PathHelper.GetManagedDriverDirPath();
        }

        return configDir;
    }
    
    protected override string? GetIdFromObject(ManagedDriver obj)
    {
        return obj?.Id;
    }

    protected override string? GetIdFromRelativePath(string path)
    {
        // Cuts at the last ".json", so "abc.json" yields "abc" and "abc.json.bak" also yields
        // "abc". A path without ".json" is returned unchanged.
        int i = path.LastIndexOf(".json", StringComparison.Ordinal);
        if (i != -1)
        {
            path = path[..i];
        }

        return path;
    }

    protected override string GetRelativePathFromId(string id)
    {
        ThrowOnInvalidId(id);
        return id + ".json";
    }
    
}

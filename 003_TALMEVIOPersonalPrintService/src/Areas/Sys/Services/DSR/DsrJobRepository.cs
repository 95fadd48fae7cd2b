/*
 * Stores DSR job metadata as encrypted JSON files named after the job ID, under the configured
 * spool directory or a default path when none is set. When the base repository reports a
 * decryption failure, this class deletes the unreadable JSON file and its sibling ".dat" spool
 * file, so the pair does not linger.
 */
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

/// <summary>
/// Manages persistence of DSR (Direct Secure Release) job data to disk.
/// </summary>
public class DsrJobRepository : EncryptedJobRepository, IDsrJobRepository
{
    public DsrJobRepository(IOptions<SystemServiceConfig> systemConfig, IConfiguration configuration, ILogger<DsrJobRepository> logger, TimeProvider timeProvider)
        : base(configuration, GetDirectoryOrDefault(systemConfig), logger, timeProvider)
    {
        CreateBaseDirectory("DSR jobs");
        DecryptionErrorFunc = (_, path, _) =>
        {
            DeleteDsrJobDueToDecryptionError(path);
            return Task.CompletedTask;
        };
    }
    
    private static string GetDirectoryOrDefault(IOptions<SystemServiceConfig>? config)
    {
        var configDir = config?.Value?.SpoolDirectory;
        // An empty or missing SpoolDirectory falls back to the managed default from PathHelper.
        return !string.IsNullOrEmpty(configDir) ? configDir : PathHelper.GetManagedSpoolDirPath();
    }
    
    protected override string GetKeyFromId(ManagedJobId id)
    {
        return $"{id.JobId}.json";
    }
    
    private void DeleteDsrJobDueToDecryptionError(string jsonPath)
    {
        // Only JSON metadata paths are handled, which also keeps the suffix slicing below valid.
        if (!jsonPath.EndsWith(".json"))
        {
            return;
        }
        
        try
        {
            File.Delete(jsonPath);
            Logger.LogWarning("DSR job metadata JSON file deleted due to decryption error");
        }
        catch (Exception e)
        {
            // A failed JSON delete is logged but does not stop the spool file cleanup.
            Logger.WithProperty("jsonPath", jsonPath)
                .LogError(e, "Failed to delete DSR job metadata JSON file");
        }
        
        // Drops the four characters of "json" and keeps the dot, so "/spool/123.json" becomes
        // "/spool/123.dat".
        string spoolFilePath = jsonPath[..^4] + "dat";
        
        if (!File.Exists(spoolFilePath))
        {
            return;
        }
        
        try
        {
            File.Delete(spoolFilePath);
            Logger.LogWarning("DSR job spool file deleted due to JSON file decryption error");
        }
        catch (Exception e)
        {
            Logger.WithProperty("spoolFilePath", spoolFilePath)
                .LogError(e, "Failed to delete DSR job spool file");
        }
    }
}

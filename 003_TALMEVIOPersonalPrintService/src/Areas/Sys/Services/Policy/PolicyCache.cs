using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Holds the policy data and printer commands of the system service. Each is downloaded to a file
/// in the application data directory when first asked for or on a forced refresh, and read from
/// that file with the serializer for the current source.
/// </summary>
internal class PolicyCache : IPolicyCache
{
    private readonly IPolicyFactory _factory;
    private readonly ILogger<PolicyCache> _logger;
    private readonly SemaphoreSlim _lock = new(1, 1);

    private PolicyData? _policyData;
    private PolicyPrinterCommands? _policyCommands;

    public PolicyCache(IPolicyFactory factory, ILogger<PolicyCache> logger)
    {
        _factory = factory;
        _logger = logger;
    }

    public async Task<PolicyData> GetPolicyDataAsync(bool forceRefresh = false)
    {
        await _lock.WaitAsync();
        try
        {
            if (_policyData != null && !forceRefresh)
            {
                return _policyData;
            }

            var serializer = _factory.GetDataSerializer();
            var path = GetFilePath("policy-data", serializer.FileFormat);
            _policyData = await LoadAsync(path, forceRefresh, p => _factory.GetDownloader().DownloadPolicyData(p),
                serializer.ReadPolicyDataAsync) ?? _policyData;
            return _policyData!;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<PolicyPrinterCommands?> GetPolicyCommandsAsync(bool forceRefresh = false)
    {
        await _lock.WaitAsync();
        try
        {
            if (_policyCommands != null && !forceRefresh)
            {
                return _policyCommands;
            }

            var serializer = _factory.GetCommandsSerializer();
            var path = GetFilePath("policy-commands", serializer.FileFormat);
            _policyCommands = await LoadAsync(path, forceRefresh, p => _factory.GetDownloader().DownloadPrinterCommands(p),
                serializer.ReadPolicyCommandsAsync) ?? _policyCommands;
            return _policyCommands;
        }
        finally
        {
            _lock.Release();
        }
    }

    private static string GetFilePath(string name, string format)
        => Path.Combine(PathHelper.GetPersonalPrintManagerCommonApplicationDataPath(), name + "." + format);

    /// <summary>
    /// Downloads when refreshing or when there is no file yet; a failed download falls back to the
    /// file from an earlier download. Null when there is nothing to read.
    /// </summary>
    private async Task<T?> LoadAsync<T>(string path, bool forceRefresh, Func<string, Task<bool>> download, Func<Stream, Task<T?>> read)
        where T : class
    {
        using var scope = _logger.WithProperty("path", path).BeginScope();

        if (forceRefresh || !File.Exists(path))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            if (!await download(path))
            {
                _logger.LogWarning("Policy download failed");
            }
        }

        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            await using var stream = File.OpenRead(path);
            return await read(stream);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to read policy file");
            return null;
        }
    }
}

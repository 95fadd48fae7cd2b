using System.Text.Json;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.IO;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Fetches the Gateway application configuration and writes it as the gateway configuration file,
/// which the service layers into its configuration (reloaded on change).
/// </summary>
internal class GatewayAppConfigurationUpdater : IGatewayAppConfigurationUpdater
{
    private readonly ISystemGatewayClient _client;
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;
    private readonly ILogger<GatewayAppConfigurationUpdater> _logger;

    public GatewayAppConfigurationUpdater(ISystemGatewayClient client,
                                          ISystemServiceGatewayInteraction gatewayInteraction,
                                          ILogger<GatewayAppConfigurationUpdater> logger)
    {
        _client = client;
        _gatewayInteraction = gatewayInteraction;
        _logger = logger;
    }

    internal static string GetConfigurationFilePath()
        => Path.Combine(PathHelper.GetPersonalPrintManagerCommonApplicationDataPath(), Constants.GatewayConfigurationFileName);

    /// <summary>
    /// Returns null when the service is not registered with the Gateway. forceUpdate also asks the
    /// Gateway to refresh the notification registration and rewrites the file even if unchanged.
    /// </summary>
    public async Task<GatewayApplicationConfiguration?> UpdateAppConfigAsync(bool ensureNotificationsRegistered = false, bool forceUpdate = false, CancellationToken cancellationToken = default)
    {
        if (!await _gatewayInteraction.IsRegisteredAsync())
        {
            _logger.LogTrace("Skipping Gateway app configuration update - not registered");
            return null;
        }

        var config = await _client.GetGatewayConfiguration(ensureNotificationsRegistered, forceUpdate, cancellationToken);
        if (config == null)
        {
            _logger.LogWarning("No Gateway app configuration received");
            return null;
        }

        var path = GetConfigurationFilePath();
        var existingChecksum = await ReadChecksumAsync(path, cancellationToken);
        if (!forceUpdate && string.Equals(existingChecksum, config.MetaData?.Checksum, StringComparison.Ordinal))
        {
            _logger.LogTrace("Gateway app configuration is unchanged");
            return config;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await File.WriteAllTextAsync(path, JsonSerializer.Serialize(config, Constants.JsonSerializerOptions), cancellationToken);

        _logger.WithProperty("path", path)
            .WithProperty("checksum", config.MetaData?.Checksum)
            .LogInformation("Gateway app configuration updated");
        return config;
    }

    private async Task<string?> ReadChecksumAsync(string path, CancellationToken cancellationToken)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            await using var stream = File.OpenRead(path);
            var existing = await JsonSerializer.DeserializeAsync<GatewayApplicationConfiguration>(stream, Constants.JsonSerializerOptions, cancellationToken);
            return existing?.MetaData?.Checksum;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to read existing Gateway app configuration");
            return null;
        }
    }
}

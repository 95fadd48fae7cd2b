using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Keeps the Gateway client configuration in one file encrypted with the system service
/// certificate, under the application data directory.
/// </summary>
internal class GatewayClientConfigProvider : IGatewayClientConfigProvider
{
    private const string ClientConfigId = "gateway-client";

    private readonly ClientConfigRepository _repository;
    private readonly ILogger<GatewayClientConfigProvider> _logger;

    public GatewayClientConfigProvider(IConfiguration configuration, ILogger<GatewayClientConfigProvider> logger, TimeProvider timeProvider)
    {
        _repository = new ClientConfigRepository(configuration, logger, timeProvider);
        _logger = logger;
    }

    public event EventHandler<GatewayClientConfigChangedEventArgs>? ClientConfigurationChanged;

    public async Task<GatewayClientConfig> GetClientConfigAsync()
    {
        try
        {
            return await _repository.GetByIdAsync(ClientConfigId) ?? new GatewayClientConfig();
        }
        catch (FileNotFoundException)
        {
            return new GatewayClientConfig();
        }
        catch (DirectoryNotFoundException)
        {
            return new GatewayClientConfig();
        }
    }

    public async Task SetClientConfigAsync(GatewayClientConfig? config)
    {
        var existing = await GetClientConfigAsync();

        if (config == null)
        {
            await _repository.DeleteAsync(existing);
            _logger.LogInformation("Gateway client configuration cleared");
            ClientConfigurationChanged?.Invoke(this, new GatewayClientConfigChangedEventArgs());
            return;
        }

        await _repository.AddOrUpdateAsync(config);
        _logger.LogInformation("Gateway client configuration saved");

        // A registration is new when there was no valid configuration before this one.
        ClientConfigurationChanged?.Invoke(this,
            new GatewayClientConfigChangedEventArgs(config, existing?.IsValid() != true && config.IsValid()));
    }

    private class ClientConfigRepository : EncryptedObjectRepository<GatewayClientConfig, string>
    {
        public ClientConfigRepository(IConfiguration configuration, ILogger logger, TimeProvider timeProvider)
            : base(configuration, Path.Combine(PathHelper.GetPersonalPrintManagerCommonApplicationDataPath(), "gateway"), logger, timeProvider)
        {
            CreateBaseDirectory("Gateway client configuration");
        }

        protected override string GetIdFromRelativePath(string path) => Path.GetFileNameWithoutExtension(path);

        protected override string GetRelativePathFromId(string id) => id + ".json";

        protected override string GetIdFromObject(GatewayClientConfig obj) => ClientConfigId;
    }
}

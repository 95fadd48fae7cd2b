using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// The application configuration served by the Gateway. Its sections are kept as they arrive, so
/// the whole document can be written as the gateway configuration file the service layers into its
/// configuration.
/// </summary>
public class GatewayApplicationConfiguration
{
    /// <summary>
    /// Where and when the configuration was fetched, and its checksum.
    /// </summary>
    public GatewayApplicationConfigurationMetaData? MetaData { get; set; }

    /// <summary>
    /// The configuration sections as served.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Sections { get; set; } = new();
}

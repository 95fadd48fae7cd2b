namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Describes a fetched Gateway application configuration.
/// </summary>
public class GatewayApplicationConfigurationMetaData
{
    /// <summary>
    /// The Gateway the configuration came from.
    /// </summary>
    public Uri? Source { get; set; }

    /// <summary>
    /// When the configuration was fetched (UTC).
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// SHA-512 of the response body as served.
    /// </summary>
    public string? Checksum { get; set; }
}

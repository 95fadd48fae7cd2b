namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// Client config file (clientConfig.json) the user service writes at start, so that local clients
/// can reach it: its port, process, access key and, with TLS, its public certificate.
/// </summary>
public class ClientAppConfiguration
{
    public int UserServicePort { get; set; }

    public int UserServicePid { get; set; }

    public string? Key { get; set; }

    /// <summary>
    /// PEM of the user service certificate, UTF-8 then Base64 encoded.
    /// </summary>
    public string? Cert { get; set; }
}

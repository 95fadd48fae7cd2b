/*
 * SNMP connection settings: version, community string, user credentials with authentication and
 * privacy protocols, and UDP timeout and retry count. The enums are serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Net;

public class SnmpProfile
{
    [JsonConverter(typeof(StringEnumConverter))]
    public SnmpVersion Version { get; set; }

    public string Community { get; set; }

    public string Username { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public SnmpAuthenticationProtocol AuthProtocol { get; set; }

    public string AuthPassword { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public SnmpPrivacyProtocol PrivacyProtocol { get; set; }

    public string PrivacyPassword { get; set; }
    public int UdpTimeout { get; set; }
    public int UdpMaxRetries { get; set; }
}

public static class SnmpProfileDefaults
{
    /// <summary>
    /// Builds a new profile on each call, so callers can change it freely: version 1 with the
    /// common public community, 3 retries, a UdpTimeout of 10, and empty user credentials with no
    /// authentication or privacy.
    /// </summary>
    public static SnmpProfile GetDefaultProfile()
    {
        return new SnmpProfile
        {
            Version = SnmpVersion.V1,
            Community = "public",
            UdpMaxRetries = 3,
            UdpTimeout = 10,
            Username = string.Empty,
            AuthProtocol = SnmpAuthenticationProtocol.None,
            AuthPassword = string.Empty,
            PrivacyProtocol = SnmpPrivacyProtocol.None,
            PrivacyPassword = string.Empty
        };
    }
}

// Settings of the stand-ins for the outside servers (print server, cloud gateway, Director back end,
// migration web service, Microsoft's sign-in), bound from the "Stubs" section of appsettings.json.
using System.Text.Json.Nodes;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Migration.WebApi.Models.Configuration;

namespace TALMEVIO.Stubs;

public class StubSettings
{
    /// <summary>The one user every stand-in knows: it signs in, owns the profile and prints.</summary>
    public StubUser User { get; set; } = new();
    public PrintServerSettings PrintServer { get; set; } = new();
    public GatewaySettings Gateway { get; set; } = new();
    public DirectorSettings Director { get; set; } = new();
    public MigrationSettings Migration { get; set; } = new();
    public MicrosoftLoginSettings MicrosoftLogin { get; set; } = new();
    /// <summary>The desktop companion's custom URL scheme: where authorize without redirect_uri sends the browser.</summary>
    public string CustomRedirectUri { get; set; } = "talmevio-ppm://oidc";
}

public class StubUser
{
    public string LoginId { get; set; } = "alice";
    public string Password { get; set; } = "alice";
    public string DisplayName { get; set; } = "Alice";
    public string Email { get; set; } = "alice@example.test";
    /// <summary>Gateway rights put into the user's tokens as the "af" claim (hex words, "400000" is PpmLocalDelivery); none when empty.</summary>
    public string? AuthorizationFlags { get; set; }
}

public class PrintServerSettings
{
    /// <summary>HTTP port for both the SOAP endpoint (text/xml) and the IPP endpoint (application/ipp).</summary>
    public int HttpPort { get; set; } = 5181;
    /// <summary>TCP port of the LPR queue.</summary>
    public int LprPort { get; set; } = 5515;
    public string ServerId { get; set; } = "VPSX1";
    /// <summary>Server version reported over IPP (Get-Node-Attr), as hex VVRRFFFF: "0103000D" is V1R3.0013.</summary>
    public string FixLevel { get; set; } = "0103000D";
    public bool MfpSecurePrintLicensed { get; set; } = true;
    public bool MfpSecureScanLicensed { get; set; } = true;
    public List<StubPrinterSettings> Printers { get; set; } = new();
    /// <summary>Locations beyond the printers' own; a location may name its floor-plan map (a file next to the program, else a blank image).</summary>
    public List<StubLocationSettings> Locations { get; set; } = new();
    /// <summary>Custom user properties served as /vmcfx/customize.usrprops.js (UserProperty1 to 9, in order).</summary>
    public List<StubUserProperty> UserProperties { get; set; } = new();
}

public class StubLocationSettings
{
    public string Name { get; set; } = "";
    public string? Map { get; set; }
}

public class StubUserProperty
{
    public bool Active { get; set; } = true;
    public string? Icon { get; set; }
    public string? Label { get; set; }
}

public class StubPrinterSettings
{
    public string Name { get; set; } = "";
    public string? LongName { get; set; }
    public string? Location { get; set; }
    public string? Department { get; set; }
    public string? Contact { get; set; }
    public string? Group { get; set; }
    public string Status { get; set; } = "Idle";
    public bool Color { get; set; }
    public bool Duplex { get; set; }
    public bool Staple { get; set; }
    public bool PullPrint { get; set; }
    public bool PersonalQ { get; set; }
    public string? MapXY { get; set; }
    public string? Driver { get; set; }
    /// <summary>Installed printers send over LPR (the LPR queue) instead of IPP.</summary>
    public bool Lpr { get; set; }
    /// <summary>Installed printers apply the gateway's print policy to their jobs.</summary>
    public bool EnforcePolicies { get; set; }
    /// <summary>The gateway lets users download its held jobs and print them on a local printer (local delivery).</summary>
    public bool LocalDelivery { get; set; }
    /// <summary>
    /// Makes it a direct printer: the device's comm type (install PrinterType, e.g. TCPIP/SOCK, TCPIP/LPR,
    /// TCPIP/IPP). LPR and IPP types are the stand-in's LPR queue and IPP endpoint; the others its raw DevicePort.
    /// </summary>
    public string? DeviceType { get; set; }
    /// <summary>Raw TCP port on 127.0.0.1 where the stand-in listens as the device and queues what arrives.</summary>
    public int DevicePort { get; set; }
}

public class GatewaySettings
{
    public int Port { get; set; } = 5180;
    /// <summary>Serve the gateway over HTTPS with the certificate below (needed by the program's JwtBearer metadata retrieval).</summary>
    public bool Https { get; set; }
    /// <summary>Base path of the certificate files (.pfx, and .crt to trust); relative to the program folder.</summary>
    public string CertificatePath { get; set; } = "gateway-cert";
    /// <summary>Issuer and authority; the program's GatewayUrl must be exactly this (lower case). Empty: http(s)://127.0.0.1:{Port}.</summary>
    public string? Issuer { get; set; }
    public int TokenLifetimeSeconds { get; set; } = 3600;
    /// <summary>Value of the discovery flag "allow_lrspdm" (custom URL scheme login instead of the loopback listener).</summary>
    public bool AllowCustomRedirect { get; set; }
    /// <summary>JSON file (PolicyData) served by /api/printServer/printPolicy/data.</summary>
    public string PolicyDataFile { get; set; } = "policy/policy-data.json";
    /// <summary>JSON file (PolicyPrinterCommands) served by /api/printServer/printPolicy/commands.</summary>
    public string PolicyCommandsFile { get; set; } = "policy/policy-commands.json";
    /// <summary>Clients known before any registration (the program's bootstrap client).</summary>
    public List<StubClientSettings> Clients { get; set; } = new();
    /// <summary>The directory's other users (GET /api/directory/user lists them after the stand-in's user).</summary>
    public List<StubUser> Directory { get; set; } = new();
    /// <summary>Custom printer properties (index = position + 1); IconFile is relative to the program folder, none gives a blank icon.</summary>
    public List<StubCustomPrinterProperty> CustomPrinterProperties { get; set; } = new();
    /// <summary>The apps users can register with (GET /api/appIntegration/userSettings).</summary>
    public List<AppIntegration> AppIntegrations { get; set; } = new();
    /// <summary>Broker registrations are approved at once (otherwise they stay pending).</summary>
    public bool ApproveBrokers { get; set; }
    /// <summary>Hours a Direct Secure Release ticket waits for release when the job names none.</summary>
    public int DsrQueueTimeHours { get; set; } = 24;
    /// <summary>
    /// Application configuration returned by GET /api/configuration until it is replaced; read as
    /// raw JSON from the "Configuration" section (the binder cannot bind it).
    /// </summary>
    public JsonObject Configuration { get; set; } = new();
}

public class StubCustomPrinterProperty
{
    public string Name { get; set; } = "";
    public string? Text { get; set; }
    public string? IconFile { get; set; }
}

public class StubClientSettings
{
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
}

public class DirectorSettings
{
    public int Port { get; set; } = 5183;
}

public class MigrationSettings
{
    public int Port { get; set; } = 5184;
    /// <summary>Base64 HMAC-SHA256 key shared with the agent (AgentConfig).</summary>
    public string ApiKey { get; set; } = "";
    /// <summary>Agent scan configuration returned by api/v1/config/agentScan until it is replaced.</summary>
    public AgentScanConfiguration AgentScan { get; set; } = new();
}

public class MicrosoftLoginSettings
{
    /// <summary>Port of the web proxy (the program's User:Proxy:Default) that tunnels to login.microsoftonline.com:443 only.</summary>
    public int ProxyPort { get; set; } = 5186;
    /// <summary>Port of the TLS listener behind that tunnel.</summary>
    public int Port { get; set; } = 5185;
    /// <summary>Base path of its certificate files for login.microsoftonline.com (.pfx, and .crt to trust); relative to the program folder.</summary>
    public string CertificatePath { get; set; } = "microsoft-cert";
}

public static class ConfigurationJson
{
    /// <summary>A configuration section as JSON: numbered children become arrays, "true"/"false" and numbers keep their type.</summary>
    public static JsonNode? ToJson(IConfigurationSection section)
    {
        var children = section.GetChildren().ToList();
        if (children.Count == 0)
        {
            return section.Value switch
            {
                null => null,
                "true" or "false" => JsonValue.Create(section.Value == "true"),
                var v when decimal.TryParse(v, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var d) => JsonValue.Create(d),
                var v => JsonValue.Create(v)
            };
        }
        if (children.All(c => int.TryParse(c.Key, out _)))
        {
            return new JsonArray(children.OrderBy(c => int.Parse(c.Key)).Select(ToJson).ToArray());
        }
        var obj = new JsonObject();
        foreach (var child in children)
        {
            obj[child.Key] = ToJson(child);
        }
        return obj;
    }
}

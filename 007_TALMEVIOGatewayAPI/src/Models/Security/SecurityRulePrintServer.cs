namespace TALMEVIO.Gateway.API.Models.Security;

/// <summary>
/// Grants an authority on one print server, or on all print servers when PrintServer is null.
/// </summary>
public class SecurityRulePrintServer
{
    public long Id { get; set; }

    /// <summary>
    /// Print server name.
    /// If null, the rule applies to all print servers.
    /// </summary>
    public string PrintServer { get; set; }

    public PrintServerAuthority Authority { get; set; }
}

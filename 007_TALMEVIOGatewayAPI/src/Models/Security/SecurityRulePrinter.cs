namespace TALMEVIO.Gateway.API.Models.Security;

/// <summary>
/// Grants an authority on one printer, or on all printers when PrinterName is null.
/// </summary>
public class SecurityRulePrinter
{
    public long Id { get; set; }

    /// <summary>
    /// Printer name.
    /// If null, the rule applies to all printers.
    /// </summary>
    public string PrinterName { get; set; }

    /// <summary>
    /// Print server name.
    /// If null, the rule applies to the specified printer on any print server.
    /// </summary>
    public string PrintServer { get; set; }

    public PrinterAuthority Authority { get; set; }
}

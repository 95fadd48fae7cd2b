/*
 * Holds the lowercase string keys for a second set of audit attributes, in the same const form as
 * VpsxAuditAttributeNames. Some members have different names but the same strings as members
 * there: CTime and CreatedTime are both "ctime", and PrintedPages and PrintPages are both
 * "prtpages".
 */
namespace TALMEVIO.IPP.AuditX;
public static class WinAuditAttributeNames
{
    // -------------------------
    // Core job/device
    // -------------------------
    public const string Printer = "printer";
    public const string Hostname = "hostname";
    /// <summary>
    /// Server's "server" key has no counterpart in VpsxAuditAttributeNames.
    /// </summary>
    public const string Server = "server";
    public const string Filename = "filename";
    public const string Owner = "owner";

    // -------------------------
    // Driver / Port / Network
    // -------------------------
    public const string Driver = "driver";
    public const string Port = "port";
    /// <summary>
    /// This key is "ipaddr", not the "prt_ipaddr" that VpsxAuditAttributeNames uses for its printer
    /// address.
    /// </summary>
    public const string IpAddress = "ipaddr";
    public const string LprQueue = "lpr_queue";

    // -------------------------
    // Printer metadata
    // -------------------------
    public const string Location = "location";
    public const string Comment = "comment";

    // -------------------------
    // Job/media
    // -------------------------
    public const string PaperSize = "papersize";

    // -------------------------
    // Pages / sizes
    // -------------------------
    public const string JobId = "jobid";
    public const string Pages = "pages";
    public const string PrintedPages = "prtpages";
    public const string Bytes = "bytes";
    public const string Copies = "copies";

    // -------------------------
    // Times
    // -------------------------
    public const string CTime = "ctime";
    public const string PTime = "ptime";

    // -------------------------
    // Printer capabilities
    // -------------------------
    public const string PrinterColor = "prt_color";
    public const string PrinterDuplex = "prt_duplex";

    public const string Color = "color";
    public const string Duplex = "duplex";

    // -------------------------
    // Extra correlation fields
    // -------------------------
    public const string VpsxServer = "vpsx_server";
    /// <summary>
    /// VpsxServer and VpsxPrinter hold the keys "vpsx_server" and "vpsx_printer", which
    /// VpsxAuditAttributeNames does not define.
    /// </summary>
    public const string VpsxPrinter = "vpsx_printer";
}

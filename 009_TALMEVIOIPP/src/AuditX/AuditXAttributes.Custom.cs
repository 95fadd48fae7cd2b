/*
 * Holds the lowercase string keys that name audit record attributes, as compile-time constants, so
 * callers refer to a key by member name instead of repeating the literal. Because const values are
 * copied into each calling assembly when it is built, a changed string only reaches other
 * assemblies after they are rebuilt. Many values also appear in WinAuditAttributeNames, such as
 * "owner", "pages", "ctime" and "prt_color", so records built with either class use the same key
 * for those attributes.
 */
namespace TALMEVIO.IPP.AuditX;
public static class VpsxAuditAttributeNames
{
    // -------------------------
    // Core job/device
    // -------------------------
    public const string Owner = "owner";
    /// <summary>
    /// Username has its own key, separate from Owner, so the two can hold different values.
    /// </summary>
    public const string Username = "username";
    public const string Printer = "printer";
    public const string Hostname = "hostname";

    // -------------------------
    // Pages / size
    // -------------------------
    public const string Pages = "pages";
    public const string Bytes = "bytes";
    public const string Color = "color";
    public const string Duplex = "duplex";
    public const string PaperSize = "papersize";
    /// <summary>
    /// "pagesize" is a different key from PaperSize's "papersize", so these two constants cannot
    /// stand in for each other.
    /// </summary>
    public const string PageSize = "pagesize";
    public const string Copies = "copies";
    /// <summary>
    /// TotalPages has its own key, "totpages", separate from the "pages" key used by Pages.
    /// </summary>
    public const string TotalPages = "totpages";

    // -------------------------
    // Times
    // -------------------------
    public const string CreatedTime = "ctime";
    public const string StartedTime = "stime";
    public const string PrintedTime = "ptime";
    public const string QueueTime = "qtime";
    public const string Time = "time";

    // -------------------------
    // Printed output
    // -------------------------
    public const string PrintPages = "prtpages";
    /// <summary>
    /// These printed-output keys start with "prt" and no underscore, while the printer keys below
    /// start with "prt_"; a new key must use the spelling of its group.
    /// </summary>
    public const string PrintBytes = "prtbytes";
    public const string PrintColor = "prtcolor";
    public const string PrintDuplex = "prtduplex";
    public const string PrintCount = "prtcount";

    // -------------------------
    // Printer identity / config
    // -------------------------
    public const string PrinterName = "prt_name";
    /// <summary>
    /// Printer keys all share the "prt_" prefix, which keeps them apart from job keys such as
    /// "color" and "duplex" that have the same stem.
    /// </summary>
    public const string PrinterId = "prt_id";
    public const string PrinterColor = "prt_color";
    public const string PrinterDuplex = "prt_duplex";
    public const string PrinterStaple = "prt_staple";
    public const string PrinterAffiliatePrint = "prt_afflprint";
    public const string PrinterPullPrint = "prt_pullprint";

    public const string PrinterLocation = "prt_location";
    public const string PrinterDepartment = "prt_dept";
    public const string PrinterContact = "prt_contact";
    public const string PrinterGroupName = "prt_grpname";
    public const string PrinterDriver = "prt_driver";
    public const string PrinterDriverOptions = "prt_driver_opts";

    public const string PrinterCommType = "prt_commtype";
    public const string PrinterIpAddress = "prt_ipaddr";
    public const string PrinterTcpHost = "prt_tcphost";
    public const string PrinterTcpPort = "prt_tcprport";

    // -------------------------
    // Printer user data buckets
    // -------------------------
    public const string PrinterUserData1 = "prt_udata1";
    /// <summary>
    /// Printer user data has four keys, numbered 1 to 4, and each member's number matches the
    /// suffix of its value.
    /// </summary>
    public const string PrinterUserData2 = "prt_udata2";
    public const string PrinterUserData3 = "prt_udata3";
    public const string PrinterUserData4 = "prt_udata4";

    // -------------------------
    // Job user data buckets
    // -------------------------
    public const string UserData1 = "udata1";
    /// <summary>
    /// Job user data has sixteen keys, udata1 to udata16, with no "prt_" prefix, so they never
    /// collide with the printer user data keys.
    /// </summary>
    public const string UserData2 = "udata2";
    public const string UserData3 = "udata3";
    public const string UserData4 = "udata4";
    public const string UserData5 = "udata5";
    public const string UserData6 = "udata6";
    public const string UserData7 = "udata7";
    public const string UserData8 = "udata8";
    public const string UserData9 = "udata9";
    public const string UserData10 = "udata10";
    public const string UserData11 = "udata11";
    public const string UserData12 = "udata12";
    public const string UserData13 = "udata13";
    public const string UserData14 = "udata14";
    public const string UserData15 = "udata15";
    public const string UserData16 = "udata16";

    // -------------------------
    // Misc job attributes
    // -------------------------
    public const string Title = "title";
    public const string DataType = "datatype";
    public const string Filename = "filename";
    public const string Form = "form";
    public const string Guid = "guid";
    public const string Hold = "hold";
    public const string Host = "host";

    public const string IsCPpq = "iscppq";
    public const string LastUser = "lastuser";

    public const string LocalIpAddress = "locipaddr";
    public const string NotLevel = "notlevel";
    public const string Origin = "origin";
    public const string Priority = "priority";
    public const string Restart = "restart";
    public const string RemoteQueue = "rmtqueue";
    public const string Separator = "separ";
    public const string SpoolId = "spoolid";
    public const string SourceIpAddress = "srcipaddr";

    /// <summary>
    /// EventType and EventInfo are two separate keys.
    /// </summary>
    public const string EventType = "eventtype";
    public const string EventInfo = "eventinfo";

    /// <summary>
    /// Impression and page-side counts use keys of their own, apart from the "color", "duplex" and
    /// "prtcolor" keys above.
    /// </summary>
    public const string ColorImpressions = "colorimp";
    public const string MonoImpressions = "monoimp";
    public const string DuplexPages = "duplexpages";
    public const string SimplexPages = "simplexpages";
}

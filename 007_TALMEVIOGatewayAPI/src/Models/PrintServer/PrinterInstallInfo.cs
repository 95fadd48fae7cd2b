using TALMEVIO.VPSX;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

/// <summary>
/// A structure that is being used to submit printer attributes across
/// the VPSX API methods. Not all submitted values are used at each requests.
/// </summary>
public class PrinterInstallInfo
{
    #region VPSX generic attributes
    /// <summary>
    /// Integer settings here default to zero and booleans to false when a caller leaves them unset,
    /// so a request that uses one of them sends zero or false rather than omitting it.
    /// </summary>
    public int VpsxFixLevel { get; set; }
    public string? PrinterUrl { get; set; }
    public string? VpsxPrinterUrl { get; set; }
    public string? PrinterLongName { get; set; }
    public string? PrinterLocation { get; set; }
    public int LpdPort { get; set; }
    public int LrsqPort { get; set; }
    public int IppsPort { get; set; }
    public string? PrinterType { get; set; }
    #endregion

    #region VPSX specific attributes
    /// <summary>
    /// Members from here on have no bearing on one another in this class; any rule tying them
    /// together, such as the SNMP fields mattering only when IsSnmpEnabled is true, is left to the
    /// code that reads them.
    /// </summary>
    public string? PrinterHost { get; set; }
    public int PrinterPort { get; set; }
    public bool IsSnmpEnabled { get; set; }
    public string? SnmpCommunity { get; set; }
    public int SnmpVersion { get; set; }
    public string? SnmpReadUser { get; set; }
    public string? SnmpAuthProtocol { get; set; }
    public string? SnmpAuthType { get; set; }
    /// <summary>
    /// Holds an SNMP credential as plain text for as long as this object lives and wherever it is
    /// serialized.
    /// </summary>
    public string? SnmpAuthPassword { get; set; }
    public string? SnmpPrivacyProtocol { get; set; }
    public string? SnmpPrivacyType { get; set; }
    public string? SnmpPrivacyPassword { get; set; }
    public string? SnmpContext { get; set; }
    public string? RemoteQueue { get; set; }
    /// <summary>
    /// The option objects below are nullable, so code reading them must handle an instance where a
    /// group was never supplied.
    /// </summary>
    public VpsxPrinterWindowsOptions? WindowsPrinterOptions{ get; set; }
    public VpsxPrinterSslOptions? SslOptions { get; set; }
    public VpsxPrinterOptions? PrinterOptions { get; set; }
    public VpsxPrinterTcpOptions? TcpOptions { get; set; }
    public bool IsAutoEject { get; set; }
    public string? FormFeedSequence { get; set; }
    public string? NewlineSequence { get; set; }
    public bool IsPjlSupported { get; set; }
    public VpsxPrinterPjlOptions? PjlOptions { get; set; }
    public string? Separator { get; set; }
    public string? SeparatorName { get; set; }
    public bool IsSeparatorOnRestart { get; set; }
    public VpsxPrinterTraceOptions? TraceOptions { get; set; }
    public int ZplCommandChar { get; set; }
    public int OverlappingJobs { get; set; }
    public int TcpConnectionTimeout { get; set; }
    public int TcpMissingResponseDetection { get; set; }
    public string? PrinterTcpFamily { get; set; }
    #endregion

    #region VPSX non-specific attributes
    /// <summary>
    /// Value in seconds. Used if part of the printer install info.
    /// </summary>
    public int QueueTime { get; set; }
    /// <summary>
    /// Value in seconds. Used if part of the printer install info.
    /// </summary>
    public int RetainTime { get; set; }
    /// <summary>
    /// QueueTime and RetainTime above are in seconds, so a value of 600 means ten minutes.
    /// </summary>
    public string? SystemId { get; set; }
    public bool IsNoDriverDefined { get; set; }
    public bool IsNoUpdateAllowed { get; set; }
    #endregion
}

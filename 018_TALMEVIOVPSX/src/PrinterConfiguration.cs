/*
 * Holds a printer's complete configuration on top of the AbstractPrinter base as a plain set of
 * settable properties; the constructor is its only code. The constructor fills every property
 * whose type is one of the option wrapper types (YNBoolean, CommunicationsType, ErrorAction,
 * PJLOptions, TCPOptions and the like) with a newly constructed default. The string, int? and
 * bool? properties are left null until assigned. Filters is built once as exactly nine
 * FilterConfiguration entries behind a read-only list, so code that fills or reads a configuration
 * works on those entries in place rather than adding or replacing them.
 */
using TALMEVIO.VPSX.Base;
using TALMEVIO.VPSX.DataType;

namespace TALMEVIO.VPSX;

public class PrinterConfiguration : AbstractPrinter
{
    /// <summary>
    /// Gives each wrapper-typed property its own newly constructed default, so a fresh
    /// configuration can be read or filled property by property without any setup call first; the
    /// string, int? and bool? properties are not touched here and stay null.
    /// </summary>
    public PrinterConfiguration()
    {
        // These assignments do not depend on each other, so their order has no effect; a new
        // wrapper-typed property needs a matching line here or it keeps its type's default value.
        Account = new YNBoolean();
        AutoEject = new YNBoolean();
        Color = new YNBoolean();
        Compress = new YNBoolean();
        CommunicationsType = new CommunicationsType();
        Diverted = new YNBoolean();
        Drained = new YNBoolean();
        Duplex = new YNBoolean();
        EncryptionDeviceType = new EncryptionDeviceType();
        Encryption = new YNBoolean();
        ErrorAction = new ErrorAction();
        Hold = new YNBoolean();
        MailOptions = new MailOptions();
        NotificationLevel = new NotificationLevel();
        PJL = new YNBoolean();
        PJLOptions = new PJLOptions();
        PullPrinting = new YNBoolean();
        MobilePrinting = new YNBoolean();
        PrinterOptions = new PrinterOptions();
        Separator = new Separator();
        SeparatorRestart = new YNBoolean();
        Snmp = new YNBoolean();
        Staple = new YNBoolean();
        TcpOptions = new TCPOptions();
        Trace = new TraceOptions();
        // The loop runs for i = 1 through 9 inclusive and adds nine FilterConfiguration objects; i
        // is never passed to them, so here the entries differ only by their position, 0 to 8.
        List<FilterConfiguration> _filters = [];
        for (var i = 1; i <= 9; i++)
        {
            _filters.Add(new FilterConfiguration());
        }

        // AsReadOnly wraps the local list, and since no other reference to that list is kept and
        // Filters has no setter, the count stays at nine for the object's lifetime; the
        // FilterConfiguration objects inside are still the same instances and can be changed
        // through the list.
        Filters = _filters.AsReadOnly();
    
        WindowsOptions = new WindowsOptions();
        WindowsClientOptions = new WindowsClientOptions();
        Vpsx2Vpsx = new YNBoolean();
    }

    /// <summary>
    /// Like the other string? properties, Revision starts null; nothing in this class sets or
    /// checks it.
    /// </summary>
    public string? Revision  {get; set; }
    public YNBoolean Account { get; set; }
    /// <summary>
    /// Nullable ints such as this one let null mean that no value has been set, which is distinct
    /// from an explicit 0.
    /// </summary>
    public int? AffiliateClientTimeout {get; set;}
    public string? AffiliateOffice {get; set;}
    public string? AffiliateOptions {get; set;}
    public string? AffiliatePrint { get; set; }
    public string? AlternatePrinter {get; set;}
    public YNBoolean AutoEject { get; set; }
    public string? PrinterClass {get; set;}
    public YNBoolean Color { get; set; }
    public YNBoolean Compress { get; set; }
    public CommunicationsType CommunicationsType { get; set; }
    public string? Contact {get; set;}
    public string? Department {get; set;}
    public string? DeviceType {get; set;}
    public string? DeviceModel {get; set;}
    public string? DeviceUser {get; set;}
    public string? DevicePassword {get; set;}
    public string? DeviceDescriptionSnmp {get; set;}
    public string? DeviceDescriptionKeyword {get; set;}
    public YNBoolean Diverted { get; set; }
    public string? DivertReason {get; set;}
    public YNBoolean Drained { get; set; }
    public string? Driver {get; set;}
    public YNBoolean Duplex { get; set; }
    public EncryptionDeviceType EncryptionDeviceType { get; set; }
    public YNBoolean Encryption { get; set; }
    public string? EncryptionKey {get; set;}
    public ErrorAction ErrorAction { get; set; }
    public string? GroupName {get; set;}
    public YNBoolean Hold { get; set; }
    public int? JobOverlap {get; set;}
    public string? Location {get; set;}
    public string? MailCharacterSet {get; set;}
    public string? MailFileName {get; set;}
    public string? MailFrom {get; set;}
    public MailOptions MailOptions { get; set; }
    public int? MailSize {get; set;}
    public string? MailTo {get; set;}
    public string? ReplyTo {get; set;}
    public string? MobileConnectorOptions {get; set;}
    public string? MfpXtAddress {get; set;}
    public string? NotificationMail {get; set;}
    public NotificationLevel NotificationLevel { get; set; }
    public string? Form {get; set;}
    public string? FormFeedSequence {get; set;}
    public string? NewLineSequence {get; set;}
    public string? PrinterCommandStart {get; set;}
    public string? PrinterCommandEnd {get; set;}
    /// <summary>
    /// The PJL flag and the PJLOptions object are separate properties, each given its own default
    /// in the constructor, so setting one does not change the other.
    /// </summary>
    public YNBoolean PJL { get; set; }
    public PJLOptions PJLOptions { get; set; }
    public string? PpdFile {get; set;}
    public YNBoolean PullPrinting { get; set; }
    public YNBoolean MobilePrinting { get; set; }
    public PrinterOptions PrinterOptions { get; set; }
    public string? Queue {get; set;}
    public int? QueueTime {get; set;}
    public int? Retain {get; set;}
    public int? Retry {get; set;}
    /// <summary>
    /// Separator is filled by the constructor while SeparatorName beside it starts null, so a new
    /// configuration has a Separator object but no name.
    /// </summary>
    public Separator Separator {get; set;}
    public string? SeparatorName {get; set;}
    public YNBoolean SeparatorRestart { get; set; }
    public YNBoolean Snmp { get; set; }
    public string? SnmpCommunity {get; set;}
    /// <summary>
    /// Two separate SNMP version numbers are kept; both are int? and start null, and this class
    /// does not relate one to the other.
    /// </summary>
    public int? SnmpVpsxVersion {get; set;}
    public int? SnmpVersion {get; set;}
    public string? SnmpReadUser {get; set;}
    public string? SnmpAuthProtocol {get; set; }
    public string? SnmpAuthType {get; set;}
    public string? SnmpAuthPassword {get; set;}
    public string? SnmpPrivacyProtocol {get; set;}
    public string? SnmpPrivacyType {get; set;}
    public string? SnmpPrivacyPassword {get; set;}
    public string? SnmpContext {get; set;}
    public string? SslOptions {get; set;}
    public YNBoolean Staple { get; set; }
    public int? TcpDisconnect {get; set;}
    public string? TcpHost {get; set;}
    public string? TcpAlternateHost {get; set;}
    public string? TcpFamily {get; set;}
    public string? TcpAlternateFamily {get; set;}
    public int? TcpConnectionTimeout {get; set;}
    public int? TcpMRD {get; set;}
    /// <summary>
    /// TcpOptions is filled by the constructor, while the surrounding TCP host, port and timeout
    /// values are nullable and start null.
    /// </summary>
    public TCPOptions TcpOptions { get; set; }
    public string? TcpPrinter {get; set;}
    public int? TcpRemotePort {get; set;}
    /// <summary>
    /// Trace holds a TraceOptions object despite the shorter property name; the constructor gives
    /// it a default instance.
    /// </summary>
    public TraceOptions Trace { get; set; }
    /// <summary>
    /// Get-only: the constructor is the one place that assigns it, always with nine entries, so
    /// callers index into it rather than replacing it.
    /// </summary>
    public IReadOnlyList<FilterConfiguration> Filters { get; }
    public YNBoolean Vpsx2Vpsx { get; set; }
    public string? WindowsColor {get; set;}
    public string? WindowsDuplex {get; set;}
    public string? WindowsOrientation {get; set;}
    public string? WindowsPaper {get; set;}
    /// <summary>
    /// WindowsOptions and WindowsClientOptions are filled by the constructor, whereas the four
    /// Windows string settings above them start null.
    /// </summary>
    public WindowsOptions WindowsOptions { get; set; }
    public WindowsClientOptions WindowsClientOptions { get; set; }
    public string? ZplCommandCharacter {get; set;}
    public int? BandwidthLimitKBPS {get; set;}
    public string? UserData1 {get; set;}
    public string? UserData2 {get; set;}
    public string? UserData3 {get; set;}
    public string? UserData4 {get; set;}
    public string? UserProperties {get; set;}
    /// <summary>
    /// BeaconType and the IBeacon values below are independent nullable properties with no checks
    /// between them; the UUID is held as a string and is not parsed by this class.
    /// </summary>
    public string? BeaconType {get; set;}
    public string? IBeaconUuid {get; set;}
    public string? IBeaconUuidDefault {get; set;}
    public int? IBeaconMajorVersion {get; set;}
    public int? IBeaconMinorVersion {get; set;}
    /// <summary>
    /// Kept apart from the PJLOptions object as a plain nullable string.
    /// </summary>
    public string? PjlPassword {get; set;}
    public string? Model {get; set;}
    /// <summary>
    /// Each License property typed bool? has three states: true, false, or null when no value has
    /// been assigned.
    /// </summary>
    public bool? LicenseOutputManager {get; set;}
    public bool? LicensePDM {get; set;}
    public bool? LicenseTransformLCDS2PCL {get; set;}
    public bool? LicenseTransformLCDS2PDF {get; set;}
    public bool? LicenseTransformLCDS2PS {get; set;}
    public bool? LicenseTransformLCDS2AFP {get; set;}
    public bool? LicenseTransformAFP2AFP {get; set;}
    public bool? LicenseTransformAFP2PDF {get; set;}
    public bool? LicenseTransformAFP2PS {get; set;}
    public bool? LicenseTransformPCL2AFP {get; set;}
    public bool? LicenseTransformAFP2PCL {get; set;}
    public bool? LicenseTransformAFP2PCL6 {get; set;}
    public bool? LicenseTransformOTF2AFP {get; set;}
    public bool? LicenseTransformOTF2PCL {get; set;}
    public bool? LicenseTransformOTF2PCL6 {get; set;}
    public bool? LicenseTransformOTF2PS {get; set;}
    public bool? LicenseTransformOTF2PDF {get; set;}
    public bool? LicenseTransformPCL2PCL {get; set;}
    public bool? LicenseTransformPCL2PDF {get; set;}
    public bool? LicenseTransformIFF2AFP {get; set;}
    public bool? LicenseTransformAFP2TIFF {get; set;}
    public bool? LicenseTransformPCL2TIFF {get; set;}
    public bool? LicenseTransformPDF2PDF {get; set;}
    public bool? LicenseTransformPDF2AFP {get; set;}
    public bool? LicenseTransformPDF2PCL {get; set;}
    public bool? LicenseTransformPDF2PCL6 {get; set;}
    public bool? LicenseTransformPDF2PS {get; set;}
    public bool? LicenseTransformPDF2TXT {get; set;}
    public bool? LicenseTransformPDF2TIFF {get; set;}
    public bool? LicenseTransformPRES2PCL {get; set;}
    public bool? LicenseTransformPRES2PDF {get; set;}
    public bool? LicenseTransformPS2AFP {get; set;}
    public bool? LicenseTransformPS2TIFF {get; set;}
    public bool? LicenseTransformPS2PCL {get; set;}
    public bool? LicenseTransformPS2PDF {get; set;}
    public bool? LicenseTransformPS2PS {get; set;}
    public bool? LicenseIDB {get; set;}
    public bool? LicenseImpress {get; set;}
    public bool? LicenseImpressClient {get; set;}
    public bool? LicenseTransformIFF2PCL {get; set;}
    public bool? LicenseTransformIFF2PS {get; set;}
    public bool? LicenseTransformIFF2PDF {get; set;}
    public bool? LicenseCI {get; set;}
    public bool? LicenseEI {get; set;}
    public bool? LicenseMI {get; set;}
    public bool? LicenseSI {get; set;}
    public bool? LicenseDPE {get; set;}
    public bool? LicenseMFI {get; set;}
    public bool? LicenseWindows {get; set;}
    public bool? LicenseTransformMMD2AFP {get; set;}
    public bool? LicenseTransformMMD2PCL {get; set;}
    public bool? LicenseTransformMMD2PCL6 {get; set;}
    public bool? LicenseTransformMMD2PDF {get; set;}
    public bool? LicenseTransformMMD2PS {get; set;}
    public bool? LicenseInnovateMill {get; set;}
    public bool? LicenseSecureDelivery {get; set;}
    public bool? LicenseTransformXES2PCL {get; set;}
    public bool? LicenseTransformXPS2PCL {get; set;}
    public bool? LicenseTransformPCL62PCL6 {get; set;}
    public bool? LicenseTransformPCL62PDF {get; set;}
    public bool? LicenseTransformDJDE2PCL {get; set;}
    public bool? LicenseTransformDJDE2PS {get; set;}
    public bool? LicenseTransformDJDE2PDF {get; set;}
    public bool? LicenseTransformDJDE2AFP {get; set;}
    public bool? LicenseTransformXES2PS {get; set;}
    public bool? LicenseTransformXES2PDF {get; set;}
    public bool? LicenseTransformAFP2ZPL {get; set;}
    public bool? LicenseTransformMMD2ZPL {get; set;}
    public bool? LicenseTransformPCL2ZPL {get; set;}
    public bool? LicenseTransformPDF2ZPL {get; set;}
    public bool? LicenseTransformIFF2ZPL {get; set;}
    public bool? LicenseTransformOTF2ZPL {get; set;}
    public bool? LicenseMFPsecurePrintHP {get; set;}
    public bool? LicenseMFPsecurePrintLexmark {get; set;}
    public bool? LicenseMFPsecurePrintRicoh {get; set;}
    public bool? LicenseMFPsecurePrintXerox {get; set;}
    public bool? LicenseMFPsecurePrintFuji {get; set;}
    public bool? LicenseMFPsecurePrintKyocera {get; set;}
    public bool? LicenseMFPsecurePrintXT {get; set;}
    public bool? LicenseMFPsecurePrintCanon {get; set;}
    public bool? LicenseMFPsecurePrintKonica {get; set;}
    public bool? LicenseMFPsecurePrintSamsung {get; set;}
    public bool? LicenseMFPsecurePrintSHARP {get; set;}
    public bool? LicenseInnovateAudit {get; set;}
    public bool? LicenseMobileConnector {get; set;}
    public bool? LicenseMFPsecureScanHP {get; set;}
    public bool? LicenseMFPsecureScanProHP {get; set;}
    public bool? LicenseMFPsecureScanKonica {get; set;}
    public bool? LicenseMFPsecureScanProKonica {get; set;}
    public bool? LicenseMFPsecureScanKyocera {get; set;}
    public bool? LicenseMFPsecureScanProKyocera {get; set;}
    public bool? LicenseMFPsecureScanLexmark {get; set;}
    public bool? LicenseMFPsecureScanProLexmark {get; set;}
    public bool? LicenseMFPsecureScanRicoh {get; set;}
    public bool? LicenseMFPsecureScanProRicoh {get; set;}
    public bool? LicenseMFPsecureScanSamsung {get; set;}
    public bool? LicenseMFPsecureScanProSamsung {get; set;}
    public bool? LicenseMFPsecureScanSHARP {get; set;}
    public bool? LicenseMFPsecureScanProSHARP {get; set;}
    public bool? LicenseMFPsecureScanXerox {get; set;}
    public bool? LicenseMFPsecureScanProXerox {get; set;}
    public bool? LicenseTransformPDF2PRT {get; set;}
    public bool? LicenseTransformPCL2PS {get; set;}
    public bool? LicenseEnterprise {get; set;}
    /// <summary>
    /// The three LicenseWarnings properties are strings rather than flags, unlike the License
    /// properties around them.
    /// </summary>
    public string LicenseWarnings1 {get; set;}
    public string? LicenseWarnings2 {get; set;}
    public string? LicenseWarnings3 {get; set;}
    /// <summary>
    /// The LicenseHpAdvance flags are separate properties from the similarly named License flags
    /// above; this class sets none of them and keeps no link between them.
    /// </summary>
    public bool? LicenseHpAdvancePrint {get; set;}
    public bool? LicenseHpAdvanceScan {get; set;}
    public bool? LicenseHpAdvanceEnterprise {get; set;}
    public bool? LicenseHpAdvanceWindows {get; set;}
    public bool? LicenseHpAdvancePDM {get; set;}
    public bool? LicenseHpAdvanceEI {get; set;}
    public bool? LicenseHpAdvanceOutputManager {get; set;}
    public bool? LicenseHpAdvanceMI {get; set;}
    public bool? LicenseHpAdvanceIDB {get; set;}
    public bool? LicenseHpAdvanceMobileConnector {get; set;}
}

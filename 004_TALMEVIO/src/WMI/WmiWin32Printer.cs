/*
 * Reads every instance of the WMI class Win32_Printer from a given machine and turns each into a
 * WmiWin32Printer object. Query opens a RemoteWorkstation for the machine name and runs a SELECT *
 * over the class. It then copies each returned ManagementBaseObject property by property through
 * the inherited TryCast helper, converting WMI arrays to lists. Each object is also stamped with
 * the machine name and a single UTC timestamp taken before the loop, so all rows from one call
 * share the same QueryTime.
 */
using System.Management;
using System.Runtime.Versioning;

namespace TALMEVIO.WMI
{
    /// <summary>
    /// The attribute tells the .NET platform compatibility analyzer that this type is supported on
    /// Windows, so callers building for other platforms get a warning; the runtime check inside
    /// Query enforces the same rule when the code runs.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class WmiWin32Printer : WmiBase
    {
        /// <summary>
        /// Each property mirrors the Win32_Printer property of the same name, and Query fills it
        /// from GetPropertyValue with that exact string, so renaming a property here also means
        /// changing the string in the initializer; scalar WMI integers map to uint or ushort by
        /// width, booleans to bool.
        /// </summary>
        public uint   Attributes                  { get; set; }
        public ushort Availability                { get; set; }
        /// <summary>
        /// Array-valued WMI properties are stored as lists built with ?.ToList(), so when TryCast
        /// yields null for an array the list property stays null rather than becoming an empty
        /// list, and callers must check for null before iterating.
        /// </summary>
        public List<string> AvailableJobSheets    { get; set; }
        public uint   AveragePagesPerMinute       { get; set; }
        /// <summary>
        /// Capabilities holds numeric codes and CapabilityDescriptions holds text, and the two are
        /// copied as separate lists; nothing here pairs them by index or checks that their lengths
        /// agree.
        /// </summary>
        public List<ushort> Capabilities          { get; set; }
        public List<string> CapabilityDescriptions{ get; set; }
        public string Caption                     { get; set; }
        public List<string> CharSetsSupported     { get; set; }
        public string Comment                     { get; set; }
        /// <summary>
        /// Integer, bool and DateTime properties are non-nullable, so a missing or null WMI value
        /// cannot be stored as null; what ends up here in that case is whatever TryCast returns for
        /// the type.
        /// </summary>
        public uint   ConfigManagerErrorCode      { get; set; }
        public bool   ConfigManagerUserConfig     { get; set; }
        public string CreationClassName           { get; set; }
        public List<ushort> CurrentCapabilities   { get; set; }
        public string CurrentCharSet              { get; set; }
        public ushort CurrentLanguage             { get; set; }
        public string CurrentMimeType             { get; set; }
        public string CurrentNaturalLanguage      { get; set; }
        public string CurrentPaperType            { get; set; }
        public bool   Default                     { get; set; }
        public List<ushort> DefaultCapabilities   { get; set; }
        public uint   DefaultCopies               { get; set; }
        public ushort DefaultLanguage             { get; set; }
        public string DefaultMimeType             { get; set; }
        public uint   DefaultNumberUp             { get; set; }
        public string DefaultPaperType            { get; set; }
        public uint   DefaultPriority             { get; set; }
        public string Description                 { get; set; }
        public ushort DetectedErrorState          { get; set; }
        /// <summary>
        /// DeviceID and Name are copied as-is with no trimming, and every returned instance becomes
        /// its own item, with no de-duplication by either value.
        /// </summary>
        public string DeviceID                    { get; set; }
        public bool   Direct                      { get; set; }
        public bool   DoCompleteFirst             { get; set; }
        public string DriverName                  { get; set; }
        public bool   EnableBIDI                  { get; set; }
        public bool   EnableDevQueryPrint         { get; set; }
        public bool   ErrorCleared                { get; set; }
        public string ErrorDescription            { get; set; }
        public List<string> ErrorInformation      { get; set; }
        public ushort ExtendedDetectedErrorState  { get; set; }
        public ushort ExtendedPrinterStatus       { get; set; }
        public bool   Hidden                      { get; set; }
        public uint   HorizontalResolution        { get; set; }
        /// <summary>
        /// InstallDate, StartTime, TimeOfLastReset and UntilTime are read with
        /// TryCast&lt;DateTime&gt;, while System.Management returns WMI datetime values as strings
        /// in the CIM datetime format, so how each becomes a DateTime depends on TryCast.
        /// </summary>
        public DateTime InstallDate               { get; set; }
        public uint   JobCountSinceLastReset      { get; set; }
        public bool   KeepPrintedJobs             { get; set; }
        public List<ushort> LanguagesSupported    { get; set; }
        public uint   LastErrorCode               { get; set; }
        public bool   Local                       { get; set; }
        public string Location                    { get; set; }
        public ushort MarkingTechnology           { get; set; }
        public uint   MaxCopies                   { get; set; }
        public uint   MaxNumberUp                 { get; set; }
        public uint   MaxSizeSupported            { get; set; }
        public List<string> MimeTypesSupported    { get; set; }
        /// <summary>
        /// Name is read from WMI and is separate from the inherited SystemName, which Query sets
        /// from its machine argument rather than from anything WMI returns.
        /// </summary>
        public string Name                        { get; set; }
        public List<string> NaturalLanguagesSupported { get; set; }
        public bool   Network                     { get; set; }
        /// <summary>
        /// PaperSizesSupported holds ushort codes, while PaperTypesAvailable and PrinterPaperNames
        /// hold strings; each is converted on its own, so any of the three may be null while the
        /// others are filled.
        /// </summary>
        public List<ushort> PaperSizesSupported   { get; set; }
        public List<string> PaperTypesAvailable   { get; set; }
        public string Parameters                  { get; set; }
        public string PNPDeviceID                 { get; set; }
        public string PortName                    { get; set; }
        public List<ushort> PowerManagementCapabilities { get; set; }
        public bool PowerManagementSupported      { get; set; }
        public List<string> PrinterPaperNames     { get; set; }
        /// <summary>
        /// PrinterState is a uint and PrinterStatus a ushort; Query casts each with the same type
        /// argument as its declaration, so a change to either type must be made in both places.
        /// </summary>
        public uint PrinterState                  { get; set; }
        public ushort PrinterStatus               { get; set; }
        public string PrintJobDataType            { get; set; }
        public string PrintProcessor              { get; set; }
        public uint Priority                      { get; set; }
        public bool Published                     { get; set; }
        public bool Queued                        { get; set; }
        public bool RawOnly                       { get; set; }
        public string SeparatorFile               { get; set; }
        /// <summary>
        /// ServerName is read from WMI per printer and does not depend on SystemName, which holds
        /// the machine argument passed to Query.
        /// </summary>
        public string ServerName                  { get; set; }
        public bool Shared                        { get; set; }
        public string ShareName                   { get; set; }
        public bool SpoolEnabled                  { get; set; }
        public DateTime StartTime                 { get; set; }
        public string Status                      { get; set; }
        public ushort StatusInfo                  { get; set; }
        public string SystemCreationClassName     { get; set; }
        public DateTime TimeOfLastReset           { get; set; }
        public DateTime UntilTime                 { get; set; }
        public uint VerticalResolution            { get; set; }
        public bool WorkOffline                   { get; set; }

        /// <summary>
        /// Returns one WmiWin32Printer per Win32_Printer instance on the named machine, in the
        /// order the query enumerates them; an empty result gives an empty list, never null. No
        /// exception is caught here, so a failure to connect, run the query or read a property
        /// reaches the caller and no partial list is returned.
        /// </summary>
        public static List<WmiWin32Printer> Query(string machine)
        {
            // Guards the System.Management calls below: on any other platform the method throws
            // before creating the workstation, and the check also satisfies the platform analyzer
            // for the rest of the method.
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException();

            var items     = new List<WmiWin32Printer>();
            // The machine name is passed straight to RemoteWorkstation with 10000; this method
            // does no validation or defaulting of machine.
            var ws        = new RemoteWorkstation(machine, 10000);
            // Taken once before the loop so every item from this call gets the same QueryTime; for
            // example, three printers read over two seconds all carry the time taken before the
            // query ran, not their own read times.
            var utcNow    = DateTime.UtcNow;
            var queryText = $"SELECT * FROM Win32_Printer";
            // Each row is a ManagementBaseObject, and every name passed to GetPropertyValue must
            // exist on Win32_Printer, since System.Management throws a ManagementException for an
            // unknown property name, which would end the whole loop.
            foreach (ManagementBaseObject obj in ws.RunWmiQuery(queryText))
            {
                // The initializer reads each property with its own call, and only non-null arrays
                // become lists. SystemName and QueryTime are inherited from WmiBase and are set
                // from the method's own inputs rather than from WMI.
                var item = new WmiWin32Printer
                {
                    Attributes                 = TryCast<uint>(  obj.GetPropertyValue("Attributes")),
                    Availability               = TryCast<ushort>(obj.GetPropertyValue("Availability")),
                    AvailableJobSheets         = TryCast<string[]>(  obj.GetPropertyValue("AvailableJobSheets"))?.ToList(),
                    AveragePagesPerMinute      = TryCast<uint>(  obj.GetPropertyValue("AveragePagesPerMinute")),
                    Capabilities               = TryCast<ushort[]>(  obj.GetPropertyValue("Capabilities"))?.ToList(),
                    CapabilityDescriptions     = TryCast<string[]>(  obj.GetPropertyValue("CapabilityDescriptions"))?.ToList(),
                    Caption                    = TryCast<string>(  obj.GetPropertyValue("Caption")),
                    CharSetsSupported          = TryCast<string[]>(  obj.GetPropertyValue("CharSetsSupported"))?.ToList(),
                    Comment                    = TryCast<string>(  obj.GetPropertyValue("Comment")),
                    ConfigManagerErrorCode     = TryCast<uint>(  obj.GetPropertyValue("ConfigManagerErrorCode")),
                    ConfigManagerUserConfig    = TryCast<bool>(  obj.GetPropertyValue("ConfigManagerUserConfig")),
                    CreationClassName          = TryCast<string>(  obj.GetPropertyValue("CreationClassName")),
                    CurrentCapabilities        = TryCast<ushort[]>(  obj.GetPropertyValue("CurrentCapabilities"))?.ToList(),
                    CurrentCharSet             = TryCast<string>(  obj.GetPropertyValue("CurrentCharSet")),
                    CurrentLanguage            = TryCast<ushort>(obj.GetPropertyValue("CurrentLanguage")),
                    CurrentMimeType            = TryCast<string>(  obj.GetPropertyValue("CurrentMimeType")),
                    CurrentNaturalLanguage     = TryCast<string>(  obj.GetPropertyValue("CurrentNaturalLanguage")),
                    CurrentPaperType           = TryCast<string>(  obj.GetPropertyValue("CurrentPaperType")),
                    Default                    = TryCast<bool>(  obj.GetPropertyValue("Default")),
                    DefaultCapabilities        = TryCast<ushort[]>(  obj.GetPropertyValue("DefaultCapabilities"))?.ToList(),
                    DefaultCopies              = TryCast<uint>(  obj.GetPropertyValue("DefaultCopies")),
                    DefaultLanguage            = TryCast<ushort>(obj.GetPropertyValue("DefaultLanguage")),
                    DefaultMimeType            = TryCast<string>(  obj.GetPropertyValue("DefaultMimeType")),
                    DefaultNumberUp            = TryCast<uint>(  obj.GetPropertyValue("DefaultNumberUp")),
                    DefaultPaperType           = TryCast<string>(  obj.GetPropertyValue("DefaultPaperType")),
                    DefaultPriority            = TryCast<uint>(  obj.GetPropertyValue("DefaultPriority")),
                    Description                = TryCast<string>(  obj.GetPropertyValue("Description")),
                    DetectedErrorState         = TryCast<ushort>(obj.GetPropertyValue("DetectedErrorState")),
                    DeviceID                   = TryCast<string>(  obj.GetPropertyValue("DeviceID")),
                    Direct                     = TryCast<bool>(  obj.GetPropertyValue("Direct")),
                    DoCompleteFirst            = TryCast<bool>(  obj.GetPropertyValue("DoCompleteFirst")),
                    DriverName                 = TryCast<string>(  obj.GetPropertyValue("DriverName")),
                    EnableBIDI                 = TryCast<bool>(  obj.GetPropertyValue("EnableBIDI")),
                    EnableDevQueryPrint        = TryCast<bool>(  obj.GetPropertyValue("EnableDevQueryPrint")),
                    ErrorCleared               = TryCast<bool>(  obj.GetPropertyValue("ErrorCleared")),
                    ErrorDescription           = TryCast<string>(  obj.GetPropertyValue("ErrorDescription")),
                    ErrorInformation           = TryCast<string[]>(  obj.GetPropertyValue("ErrorInformation"))?.ToList(),
                    ExtendedDetectedErrorState = TryCast<ushort>(obj.GetPropertyValue("ExtendedDetectedErrorState")),
                    ExtendedPrinterStatus      = TryCast<ushort>(obj.GetPropertyValue("ExtendedPrinterStatus")),
                    Hidden                     = TryCast<bool>(  obj.GetPropertyValue("Hidden")),
                    HorizontalResolution       = TryCast<uint>(  obj.GetPropertyValue("HorizontalResolution")),
                    InstallDate                = TryCast<DateTime>(obj.GetPropertyValue("InstallDate")),
                    JobCountSinceLastReset     = TryCast<uint>(  obj.GetPropertyValue("JobCountSinceLastReset")),
                    KeepPrintedJobs            = TryCast<bool>(  obj.GetPropertyValue("KeepPrintedJobs")),
                    LanguagesSupported         = TryCast<ushort[]>(  obj.GetPropertyValue("LanguagesSupported"))?.ToList(),
                    LastErrorCode              = TryCast<uint>(  obj.GetPropertyValue("LastErrorCode")),
                    Local                      = TryCast<bool>(  obj.GetPropertyValue("Local")),
                    Location                   = TryCast<string>(  obj.GetPropertyValue("Location")),
                    MarkingTechnology          = TryCast<ushort>(obj.GetPropertyValue("MarkingTechnology")),
                    MaxCopies                  = TryCast<uint>(  obj.GetPropertyValue("MaxCopies")),
                    MaxNumberUp                = TryCast<uint>(  obj.GetPropertyValue("MaxNumberUp")),
                    MaxSizeSupported           = TryCast<uint>(  obj.GetPropertyValue("MaxSizeSupported")),
                    MimeTypesSupported         = TryCast<string[]>(  obj.GetPropertyValue("MimeTypesSupported"))?.ToList(),
                    Name                       = TryCast<string>(  obj.GetPropertyValue("Name")),
                    NaturalLanguagesSupported  = TryCast<string[]>(  obj.GetPropertyValue("NaturalLanguagesSupported"))?.ToList(),
                    Network                    = TryCast<bool>(  obj.GetPropertyValue("Network")),
                    PaperSizesSupported        = TryCast<ushort[]>(  obj.GetPropertyValue("PaperSizesSupported"))?.ToList(),
                    PaperTypesAvailable        = TryCast<string[]>(  obj.GetPropertyValue("PaperTypesAvailable"))?.ToList(),
                    Parameters                 = TryCast<string>(  obj.GetPropertyValue("Parameters")),
                    PNPDeviceID                = TryCast<string>(  obj.GetPropertyValue("PNPDeviceID")),
                    PortName                   = TryCast<string>(  obj.GetPropertyValue("PortName")),
                    PowerManagementCapabilities= TryCast<ushort[]>(  obj.GetPropertyValue("PowerManagementCapabilities"))?.ToList(),
                    PowerManagementSupported   = TryCast<bool>(  obj.GetPropertyValue("PowerManagementSupported")),
                    PrinterPaperNames          = TryCast<string[]>(  obj.GetPropertyValue("PrinterPaperNames"))?.ToList(),
                    PrinterState               = TryCast<uint>(  obj.GetPropertyValue("PrinterState")),
                    PrinterStatus              = TryCast<ushort>(obj.GetPropertyValue("PrinterStatus")),
                    PrintJobDataType           = TryCast<string>(  obj.GetPropertyValue("PrintJobDataType")),
                    PrintProcessor             = TryCast<string>(  obj.GetPropertyValue("PrintProcessor")),
                    Priority                   = TryCast<uint>(  obj.GetPropertyValue("Priority")),
                    Published                  = TryCast<bool>(  obj.GetPropertyValue("Published")),
                    Queued                     = TryCast<bool>(  obj.GetPropertyValue("Queued")),
                    RawOnly                    = TryCast<bool>(  obj.GetPropertyValue("RawOnly")),
                    SeparatorFile              = TryCast<string>(  obj.GetPropertyValue("SeparatorFile")),
                    ServerName                 = TryCast<string>(  obj.GetPropertyValue("ServerName")),
                    Shared                     = TryCast<bool>(  obj.GetPropertyValue("Shared")),
                    ShareName                  = TryCast<string>(  obj.GetPropertyValue("ShareName")),
                    SpoolEnabled               = TryCast<bool>(  obj.GetPropertyValue("SpoolEnabled")),
                    StartTime                  = TryCast<DateTime>(obj.GetPropertyValue("StartTime")),
                    Status                     = TryCast<string>(  obj.GetPropertyValue("Status")),
                    StatusInfo                 = TryCast<ushort>(obj.GetPropertyValue("StatusInfo")),
                    SystemCreationClassName    = TryCast<string>(  obj.GetPropertyValue("SystemCreationClassName")),
                    TimeOfLastReset            = TryCast<DateTime>(obj.GetPropertyValue("TimeOfLastReset")),
                    UntilTime                  = TryCast<DateTime>(obj.GetPropertyValue("UntilTime")),
                    VerticalResolution         = TryCast<uint>(  obj.GetPropertyValue("VerticalResolution")),
                    WorkOffline                = TryCast<bool>(  obj.GetPropertyValue("WorkOffline")),

                    SystemName  = machine,
                    QueryTime   = utcNow,
                };

                // An item is added only after its whole initializer has run, so a failure on any
                // property leaves no half-filled object in the list.
                items.Add(item);
            }

            // The list has one entry per enumerated WMI instance, in enumeration order.
            return items;
        }
    }
}

/*
 * Reads every Win32_PrinterDriver instance from a machine over WMI and maps each to a
 * WmiWin32PrinterDriver. Query follows the same path as the printer query: a RemoteWorkstation for
 * the machine runs SELECT * on the class. Each ManagementBaseObject is then copied property by
 * property with the inherited TryCast, and every item is stamped with the machine name and one
 * shared UTC time.
 */
using System.Management;

namespace TALMEVIO.WMI
{
    /// <summary>
    /// This class carries no SupportedOSPlatform attribute, so the IsWindows check at the start of
    /// Query is its platform guard and runs before any System.Management call.
    /// </summary>
    public class WmiWin32PrinterDriver : WmiBase
    {
        public string Caption                  { get; set; }
        public string ConfigFile               { get; set; }
        public string CreationClassName        { get; set; }
        public string DataFile                 { get; set; }
        public string DefaultDataType          { get; set; }
        /// <summary>
        /// DependentFiles is the one list property; it stays null when TryCast gives no string
        /// array, because the conversion uses ?.ToList().
        /// </summary>
        public List<string> DependentFiles     { get; set; }
        public string Description              { get; set; }
        public string DriverPath               { get; set; }
        public string FilePath                 { get; set; }
        public string HelpFile                 { get; set; }
        public string InfName                  { get; set; }
        public DateTime InstallDate            { get; set; }
        public string MonitorName              { get; set; }
        public string Name                     { get; set; }
        public string OEMUrl                   { get; set; }
        public bool   Started                  { get; set; }
        public string StartMode                { get; set; }
        public string Status                   { get; set; }
        public string SupportedPlatform        { get; set; }
        public string SystemCreationClassName  { get; set; }
        /// <summary>
        /// Version is stored as a ushort and must keep the same type argument used in Query's
        /// TryCast call.
        /// </summary>
        public ushort Version                  { get; set; }

        /// <summary>
        /// Returns an empty list, not null, when the machine reports no printer drivers; exceptions
        /// from connecting, querying or reading a property are not caught and reach the caller.
        /// </summary>
        public static List<WmiWin32PrinterDriver> Query(string machine)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException();

            var items     = new List<WmiWin32PrinterDriver>();
            var ws        = new RemoteWorkstation(machine, 10000);
            // Captured once so every driver from this call shares one QueryTime.
            var utcNow    = DateTime.UtcNow;
            var queryText = $"SELECT * FROM Win32_PrinterDriver";
            // A property name missing from Win32_PrinterDriver makes GetPropertyValue throw a
            // ManagementException, which ends the whole query.
            foreach (ManagementBaseObject obj in ws.RunWmiQuery(queryText))
            {
                var item = new WmiWin32PrinterDriver
                {
                    Caption                   = TryCast<string>(  obj.GetPropertyValue("Caption")),
                    ConfigFile                = TryCast<string>(  obj.GetPropertyValue("ConfigFile")),
                    CreationClassName         = TryCast<string>(  obj.GetPropertyValue("CreationClassName")),
                    DataFile                  = TryCast<string>(  obj.GetPropertyValue("DataFile")),
                    DefaultDataType           = TryCast<string>(  obj.GetPropertyValue("DefaultDataType")),
                    DependentFiles            = TryCast<string[]>(  obj.GetPropertyValue("DependentFiles"))?.ToList(),
                    Description               = TryCast<string>(  obj.GetPropertyValue("Description")),
                    DriverPath                = TryCast<string>(  obj.GetPropertyValue("DriverPath")),
                    FilePath                  = TryCast<string>(  obj.GetPropertyValue("FilePath")),
                    HelpFile                  = TryCast<string>(  obj.GetPropertyValue("HelpFile")),
                    InfName                   = TryCast<string>(  obj.GetPropertyValue("InfName")),
                    InstallDate               = TryCast<DateTime>(obj.GetPropertyValue("InstallDate")),
                    MonitorName               = TryCast<string>(  obj.GetPropertyValue("MonitorName")),
                    Name                      = TryCast<string>(  obj.GetPropertyValue("Name")),
                    OEMUrl                    = TryCast<string>(  obj.GetPropertyValue("OEMUrl")),
                    Started                   = TryCast<bool>(  obj.GetPropertyValue("Started")),
                    StartMode                 = TryCast<string>(  obj.GetPropertyValue("StartMode")),
                    Status                    = TryCast<string>(  obj.GetPropertyValue("Status")),
                    SupportedPlatform         = TryCast<string>(  obj.GetPropertyValue("SupportedPlatform")),
                    SystemCreationClassName   = TryCast<string>(  obj.GetPropertyValue("SystemCreationClassName")),
                    Version                   = TryCast<ushort>(obj.GetPropertyValue("Version")),

                    SystemName  = machine,
                    QueryTime   = utcNow,
                };

                items.Add(item);
            }

            return items;
        }
    }
}

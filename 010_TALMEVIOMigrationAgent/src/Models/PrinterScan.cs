/*
 * Builds a scan record for one Windows printer. GetScanData copies the basic queue fields, picks
 * one port, classifies the printer, and then fills extra fields according to that classification.
 * Classify takes the first match, in order, from PDM membership, remote connection attributes, fax
 * and terminal-service flags, the port monitor description, the monitor name and finally port-name
 * patterns. TCP/IP settings come from a caller-supplied port monitor for direct network printers,
 * or from a monitor opened on the print server named in the printer's UNC name for server
 * connections. Failures while reading capabilities or port settings are logged and leave those
 * fields unset instead of ending the scan.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using TALMEVIO.Logging;
using TALMEVIO.Migration.Agent.Extensions;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.VPSX.PDM;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using TALMEVIO.Win32.Print.PortMonitors;
using TALMEVIO.Win32.Print.PortMonitors.TCPMON;

namespace TALMEVIO.Migration.Agent.Models
{
    [SupportedOSPlatform("windows")]
    public class PrinterScan : WindowsPrinter
    {
        /// <summary>
        /// Instance field, so the static GetScanData logs through the logger of the object it has
        /// just created.
        /// </summary>
        private readonly ILogger _logger = Log.GetLogger<PrinterScan>();

        /// <summary>
        /// Collects comprehensive scan data about a printer from multiple sources.
        /// </summary>
        /// <param name="printerInfo">Basic printer information from Windows API</param>
        /// <param name="printerPortMap">Mapping of port names to port information</param>
        /// <param name="tcpMon">Optional TCP/IP port monitor interface</param>
        /// <param name="pdmPrinters">Optional dictionary of PDM managed printers</param>
        /// <param name="sourceType">The source of the printer data (local, PDM, remote)</param>
        /// <param name="populateDeviceCapabilities">Whether to include device capabilities</param>
        /// <returns>Populated printer scan data object</returns>
        public static PrinterScan GetScanData(PrinterInfo printerInfo, IDictionary<string, PortInfo> printerPortMap, TcpMonInterface tcpMon = null, IDictionary<string, PdmPrinter> pdmPrinters = null, PrinterSourceType sourceType = PrinterSourceType.Remote, bool populateDeviceCapabilities = true)
        {
            PrinterScan printerScan = new PrinterScan();
            printerScan._logger.LogEvent(LogEvents.Instance.AgentProcessingPrinter, printerInfo.Name);

            // Runs before any classification-specific step, because PopulatePrintServerTcpData
            // parses the PrinterName that is set here.
            printerScan.PopulateBasicData(printerInfo);

            // For a multi-port queue only the first port drives classification and the TCP/IP
            // lookup, while the PortName field still gets printerInfo.PortName unchanged.
            string portName = printerInfo.HasMultiplePorts ? printerInfo.MultiplePorts.First() : printerInfo.PortName;

            printerScan.Classification = Classify(printerInfo, portName, printerPortMap, pdmPrinters, sourceType);

            // Populate additional fields depending on classification.
            switch (printerScan.Classification)
            {
                // Direct network printers are the only class that reads settings through the
                // caller's tcpMon; capabilities are skipped when populateDeviceCapabilities is
                // false, and TCP/IP fields are skipped when tcpMon is null.
                case PrinterClassification.NetworkDirect:
                    if (populateDeviceCapabilities)
                    {
                        printerScan.PopulateDeviceCapabilities(printerInfo);
                    }

                    if (tcpMon != null)
                    {
                        printerScan.PopulateTcpMonData(tcpMon, portName);
                    }
                    break;

                // These classes get device capabilities only. Fax and Virtual match no case here,
                // so they keep only the basic data.
                case PrinterClassification.Unknown:
                case PrinterClassification.VPSX:
                case PrinterClassification.WSD:
                case PrinterClassification.LocallyAttached:
                case PrinterClassification.IPP:
                case PrinterClassification.Redirected:
                    if (populateDeviceCapabilities)
                    {
                        printerScan.PopulateDeviceCapabilities(printerInfo);
                    }
                    break;

                // Server connections get no device capabilities. Classify yields this value only
                // for Remote sources, and the TCP/IP settings are read from the owning print
                // server.
                case PrinterClassification.NetworkServerConnection:
                    if (sourceType == PrinterSourceType.Remote)
                    {
                        printerScan.PopulatePrintServerTcpData(portName);
                    }
                    break;
            }

            printerScan._logger.LogEvent(LogEvents.Instance.AgentPrinterProcessingComplete, printerInfo.Name);
            return printerScan;
        }

        /// <summary>
        /// Copies queue fields and the DEVMODE preferences. UncName is set only when the share name
        /// is non-empty and the Local or Network attribute is present, with Local checked first.
        /// </summary>
        private void PopulateBasicData(PrinterInfo printerInfo)
        {
            CommentOrDescription = printerInfo.Comment;
            PortName = printerInfo.PortName;
            DriverName = printerInfo.DriverName;
            Location = printerInfo.Location;
            PrinterName = printerInfo.Name;
            ShareName = printerInfo.ShareName;
            ServerName = printerInfo.Server;

            if (!string.IsNullOrEmpty(printerInfo.ShareName))
            {
                if (printerInfo.Attributes.HasFlag(PrinterAttributes.Local))
                {
                    // Strips every backslash from the server name before adding exactly two, so
                    // "\\SRV" and "SRV" both give "\\SRV\share".
                    string cleanedServerName = printerInfo.Server.Replace("\\", "");
                    UncName = "\\\\" + cleanedServerName + "\\" + printerInfo.ShareName;
                }
                else if (printerInfo.Attributes.HasFlag(PrinterAttributes.Network))
                {
                    // For a network connection the printer name itself is used as the UNC name.
                    UncName = printerInfo.Name;
                }
            }

            // With no device mode, the colour, duplex, orientation, paper size and hash fields
            // stay at their defaults.
            if (printerInfo.DeviceMode != null)
            {
                ColorPreference = printerInfo.DeviceMode.Color.ToModelEnum();
                DuplexPreference = printerInfo.DeviceMode.Duplex.ToModelEnum();
                OrientationPreference = printerInfo.DeviceMode.Orientation.ToModelEnum();
                PaperSize = printerInfo.DeviceMode.PaperSize;
                DevmodeHash = printerInfo.DeviceMode.ComputeSHA1(true, true, true, true);
            }
        }

        /// <summary>
        /// Any failure in GetDeviceCapabilities or in the colour, duplex and staple queries is
        /// logged by the outer catch, and it stops the remaining reads. Fields assigned before the
        /// failure keep their values.
        /// </summary>
        private void PopulateDeviceCapabilities(PrinterInfo printerInfo)
        {
            try
            {
                DeviceCapabilities capabilities = printerInfo.GetDeviceCapabilities();
                IsColorSupported = capabilities.IsColorDevice();
                IsDuplexSupported = capabilities.IsDuplexSupported();
                IsStapleSupported = capabilities.IsStaplingSupported();
                try
                {
                    // A failure reading the print rate is swallowed without logging, leaves
                    // PagesPerMinute unchanged and does not stop the PDL read.
                    PagesPerMinute = System.Convert.ToInt32(capabilities.GetPrintRatePPM());
                } catch {}

                try
                {
                    PdlsSupported = capabilities.GetPDLsSupported();
                }
                catch (System.Exception e)
                {
                    _logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveSupportedPDLs, printerInfo.Name, e);
                    // After a logged PDL failure the list is set to empty rather than left unset.
                    PdlsSupported = new List<string>();
                }
            }
            catch (System.Exception e)
            {
                _logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveDeviceCapabilities, printerInfo.Name, e);
            }
        }

        /// <summary>
        /// Reads the Standard TCP/IP port configuration through the caller's monitor. A null
        /// configuration is logged and returns before any field is written, and exceptions are
        /// logged without rethrowing.
        /// </summary>
        private void PopulateTcpMonData(TcpMonInterface tcpMon, string portName)
        {
            try
            {
                StandardTcpIpPort standardTcpIpPort = tcpMon.GetPortConfig(portName);
                if (standardTcpIpPort == null)
                {
                    _logger.LogEvent(LogEvents.Instance.AgentNoTcpIpDataForPort, portName);
                    return;
                }
                IpAddressOrHostname = standardTcpIpPort.HostAddress;
                Protocol = standardTcpIpPort.Protocol.ToModelEnum();
                SnmpCommunity = standardTcpIpPort.SnmpCommunity;
                SnmpEnabled = standardTcpIpPort.SnmpEnabled;
                SnmpDevIndex = (int)standardTcpIpPort.SnmpDeviceIndex;
                PortNumber = (int)standardTcpIpPort.PortNumber;
                Queue = standardTcpIpPort.Queue;
            }
            catch (System.Exception e)
            {
                _logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveTcpIpDataForPort, portName, e);
            }
        }

        /// <summary>
        /// Extracts and populates TCP/IP configuration data from a print server for shared printers.
        /// </summary>
        /// <param name="portName">The port name to query configuration for</param>
        private void PopulatePrintServerTcpData(string portName)
        {
            // With no port name there is nothing to look up, so the TCP/IP fields stay unset
            // without logging.
            if (string.IsNullOrEmpty(portName))
            {
                return;
            }

            try
            {
                // Extract print server name from the printer's UNC name
                int lastSlashIndex = PrinterName.LastIndexOf('\\');
                // Example: PrinterName "\\SRV\Q" has its last backslash at index 5. The substring
                // "\\SRV" passes the leading-backslash check, and Substring(2) yields "SRV". A
                // name without a backslash, or one not starting with "\\", returns silently.
                if (lastSlashIndex == -1)
                {
                    return;
                }

                string serverName = PrinterName.Substring(0, lastSlashIndex);
                if (!serverName.StartsWith("\\\\"))
                {
                    return;
                }

                serverName = serverName.Substring(2);
                // Opens a port monitor on the remote server only for this lookup and disposes of
                // it when the block ends.
                using (var tcpMon = new TcpMonInterface(serverName))
                {
                    // A null configuration leaves every TCP/IP field unset; unlike
                    // PopulateTcpMonData, nothing is logged here.
                    StandardTcpIpPort standardTcpIpPort = tcpMon.GetPortConfig(portName);
                    if (standardTcpIpPort != null)
                    {
                        IpAddressOrHostname = standardTcpIpPort.HostAddress;
                        Protocol = standardTcpIpPort.Protocol.ToModelEnum();
                        SnmpCommunity = standardTcpIpPort.SnmpCommunity;
                        SnmpEnabled = standardTcpIpPort.SnmpEnabled;
                        SnmpDevIndex = (int)standardTcpIpPort.SnmpDeviceIndex;
                        PortNumber = (int)standardTcpIpPort.PortNumber;
                        Queue = standardTcpIpPort.Queue;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Catches failures from parsing, from opening the remote monitor and from the
                // lookup, and logs both the printer and the port name.
                _logger.LogEvent(LogEvents.Instance.AgentFailedToRetrievePrintServerTcpIpPort, PrinterName, portName, e);
            }
        }

        /// <summary>
        /// Classifies a printer based on its properties, port, and data sources.
        /// </summary>
        /// <param name="printerInfo">Basic printer information</param>
        /// <param name="portName">Port name</param>
        /// <param name="portMap">Dictionary mapping port names to port information</param>
        /// <param name="pdmPrinters">Optional PDM managed printers</param>
        /// <param name="sourceType">Source of the printer information</param>
        /// <returns>The determined printer classification</returns>
        private static PrinterClassification Classify(PrinterInfo printerInfo, string portName, IDictionary<string, PortInfo> portMap, IDictionary<string, PdmPrinter> pdmPrinters, PrinterSourceType sourceType)
        {
            // Check if this is a PDM managed printer
            if (pdmPrinters != null && pdmPrinters.ContainsKey(printerInfo.Name))
            {
                // Checked first, so a printer in the PDM set is VPSX whatever its attributes or
                // port. The match is on the exact printer name, as the dictionary compares keys.
                return PrinterClassification.VPSX;
            }
            
            // Check if this is a print server shared printer
            if (sourceType == PrinterSourceType.Remote && 
                printerInfo.Attributes.HasFlag(PrinterAttributes.Network) &&
                !printerInfo.Attributes.HasFlag(PrinterAttributes.Local))
            {
                // A Network attribute without Local marks a connection to another server's queue,
                // but only when scanning a Remote source.
                return PrinterClassification.NetworkServerConnection;
            }
            
            // Attribute checks precede any port lookup, so a fax or terminal-service queue is
            // classified the same whatever its port.
            if (printerInfo.Attributes.HasFlag(PrinterAttributes.Fax))
            {
                return PrinterClassification.Fax;
            }

            if (printerInfo.Attributes.HasFlag(PrinterAttributes.Terminal_Service))
            {
                return PrinterClassification.Redirected;
            }

            // Without a port name no further test can apply.
            if (string.IsNullOrEmpty(portName))
            {
                return PrinterClassification.Unknown;
            }

            // A port missing from the map skips both monitor checks and goes straight to name
            // patterns.
            if (!portMap.TryGetValue(portName, out var portInfo))
            {
                return GetClassificationByPortName(portName);
            }

            PrinterClassification classification = PrinterClassification.Unknown;

            // Exact, case-sensitive match on the monitor description; any other text leaves the
            // result Unknown for the next check.
            switch (portInfo.MonitorDescription)
            {
                case "Standard TCP/IP Port":
                    classification = PrinterClassification.NetworkDirect;
                    break;
                case "WSD Port":
                    classification = PrinterClassification.WSD;
                    break;
                case "Internet Port":
                    classification = PrinterClassification.IPP;
                    break;
                case "Fax Monitor Port":
                    classification = PrinterClassification.Fax;
                    break;
                case "TALMEVIO Port Monitor":
                    classification = PrinterClassification.VPSX;
                    break;
            }

            if (classification == PrinterClassification.Unknown)
            {
                // Second chance by monitor name, used only when the description matched nothing.
                switch (portInfo.MonitorName)
                {
                    case "TCPMON.DLL":
                        classification = PrinterClassification.NetworkDirect;
                        break;
                    case "WSD Port Monitor":
                        classification = PrinterClassification.WSD;
                        break;
                    case "Internet Port":
                        classification = PrinterClassification.IPP;
                        break;
                    case "Microsoft Shared Fax Monitor":
                        classification = PrinterClassification.Fax;
                        break;
                    case "TALMEVIO Port Monitor":
                        classification = PrinterClassification.VPSX;
                        break;
                }
            }

            if (classification == PrinterClassification.Unknown)
            {
                // Last fallback when neither monitor field matched, for example a port under an
                // unlisted monitor named "COM1:".
                classification = GetClassificationByPortName(portName);
            }

            return classification;
        }

        /// <summary>
        /// Determines the printer classification based on the port name.
        /// </summary>
        /// <param name="portName">Port name to classify</param>
        /// <returns>Printer classification based on port pattern</returns>
        private static PrinterClassification GetClassificationByPortName(string portName)
        {
            // Guards direct calls, since Classify has already rejected empty names.
            if (string.IsNullOrEmpty(portName))
            {
                return PrinterClassification.Unknown;
            }

            // Upper-casing makes every comparison below case-insensitive, so "file:" matches
            // "FILE:".
            portName = portName.ToUpperInvariant();

            switch (portName)
            {
                case "SHRFAX:":
                    return PrinterClassification.Fax;
                // Matched exactly and without a trailing colon, unlike the other names here.
                case "IR":
                    return PrinterClassification.LocallyAttached;
                case "FILE:":
                case "NUL:":
                case "PORTPROMPT:":
                    return PrinterClassification.Virtual;
            }

            // COM and LPT ports need a colon and at least one digit after the prefix. "COM1:"
            // trims to "COM1" and matches, but "COM:" trims to "COM" and fails. TrimEnd strips
            // every trailing colon.
            if (portName.EndsWith(":"))
            {
                string trimmedPortName = portName.TrimEnd(':');

                if ((trimmedPortName.StartsWith("COM") || trimmedPortName.StartsWith("LPT")) &&
                     IsNumericAfterIndex(trimmedPortName, 3))
                {
                    return PrinterClassification.LocallyAttached;
                }
            }

            // USB ports must be all digits after "USB" with no colon: "USB001" matches, while
            // "USB001:" fails here and ends Unknown.
            if (portName.StartsWith("USB") && IsNumericAfterIndex(portName, 3))
            {
                return PrinterClassification.LocallyAttached;
            }

            // A drive-letter path such as "C:\out.prn" means output goes to a file and is treated
            // as Virtual.
            if (portName.Length >= 3 &&
                char.IsLetter(portName[0]) &&
                portName[1] == ':' &&
                portName[2] == '\\')
            {
                return PrinterClassification.Virtual;
            }

            return PrinterClassification.Unknown;
        }

        /// <summary>
        /// True only when at least one character follows startIdx and all of them satisfy
        /// char.IsNumber, which also accepts Unicode numeric characters beyond 0 to 9.
        /// </summary>
        private static bool IsNumericAfterIndex(string str, int startIdx)
        {
            if (startIdx >= str.Length)
            {
                return false;
            }

            for (int i = startIdx; i < str.Length; i++)
            {
                if (!char.IsNumber(str[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

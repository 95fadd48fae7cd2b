/*
 * Formats printer inventory records as comma-separated text and maps Win32 print enums onto the
 * inventory model enums. ToHeaderString and ToConsoleString give a header row and data rows with
 * the same 25 columns, so their output can be stacked into one CSV-style listing. Each ToModelEnum
 * overload converts by member name rather than by numeric value, so the two enums only need
 * matching names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using TALMEVIO.Win32.Print.PortMonitors.TCPMON;

namespace TALMEVIO.Migration.Agent.Extensions
{
    
    public static class WindowsPrinterExtensions
    {
        public static string ToHeaderString()
        {
            // Column order here must stay in step with the interpolated fields in ToConsoleString,
            // or values land under the wrong headings.
            return "ServerName,PrinterName,ShareName,PortName,DriverName,CommentOrDescription,Location,ColorPreference,DuplexPreference,OrientationPreference,PaperSize,UncName,IsColorSupported,IsDuplexSupported,IsStapleSupported,PagesPerMinute,PdlsSupported,IpAddressOrHostname,Protocol,SnmpCommunity,SnmpEnabled,SnmpDevIndex,PortNumber,Queue,Classification";
        }
        public static string ToConsoleString(this TALMEVIO.Migration.WebApi.Models.Inventory.WindowsPrinter printer)
        {
            // Supported PDLs share one column joined with "~", which keeps the list from adding
            // commas; a null list gives an empty column rather than an exception.
            string pdls = "";
            if(printer.PdlsSupported != null) pdls = string.Join("~",printer.PdlsSupported);
            return $"{printer.ServerName},{printer.PrinterName},{printer.ShareName},{printer.PortName},{printer.DriverName},{printer.CommentOrDescription},{printer.Location},{printer.ColorPreference},{printer.DuplexPreference},{printer.OrientationPreference},{printer.PaperSize},{printer.UncName},{printer.IsColorSupported},{printer.IsDuplexSupported},{printer.IsStapleSupported},{printer.PagesPerMinute},{pdls},{printer.IpAddressOrHostname},{printer.Protocol},{printer.SnmpCommunity},{printer.SnmpEnabled},{printer.SnmpDevIndex},{printer.PortNumber},{printer.Queue},{printer.Classification}";
        }
        
        /// <summary>
        /// Converts an <see cref="TALMEVIO.Win32.DeviceModeColor"/> to an equivalent <see cref="TALMEVIO.Migration.WebApi.Models.Inventory.DeviceColor"/>
        /// </summary>
        public static DeviceColor ToModelEnum(this TALMEVIO.Win32.DeviceModeColor value)
        {
            // Enum.Parse matches on the name from ToString, so a name missing from DeviceColor
            // throws ArgumentException, while an undefined numeric value is parsed as its number
            // and cast across unchanged.
            return (DeviceColor) Enum.Parse(typeof(DeviceColor), value.ToString());
        }
        
        /// <summary>
        /// Converts an <see cref="TALMEVIO.Win32.DeviceModeDuplex"/> to an equivalent <see cref="TALMEVIO.Migration.WebApi.Models.Inventory.DeviceDuplex"/>
        /// </summary>

        public static DeviceDuplex ToModelEnum(this TALMEVIO.Win32.DeviceModeDuplex value)
        {
            // Same by-name mapping as the colour overload; both duplex enums must keep identical
            // member names.
            return (DeviceDuplex) Enum.Parse(typeof(DeviceDuplex), value.ToString());
        }
        
        /// <summary>
        /// Converts a <see cref="TALMEVIO.Win32.DeviceModeOrientation"/> to an equivalent <see cref="TALMEVIO.Migration.WebApi.Models.Inventory.DeviceOrientation"/>
        /// </summary>

        public static DeviceOrientation ToModelEnum(this TALMEVIO.Win32.DeviceModeOrientation value)
        {
            // Same by-name mapping; renaming a member in either orientation enum breaks the
            // conversion at run time, not at compile time.
            return (DeviceOrientation) Enum.Parse(typeof(DeviceOrientation), value.ToString());
        }
        
        /// <summary>
        /// Converts a <see cref="TALMEVIO.Win32.Print.PortMonitors.TCPMON.StandardTcpIpPort.TcpIpProtocol"/> to an equivalent <see cref="TALMEVIO.Migration.WebApi.Models.Inventory.TcpIpProtocol"/>
        /// </summary>
        public static TcpIpProtocol ToModelEnum(this TALMEVIO.Win32.Print.PortMonitors.TCPMON.StandardTcpIpPort.TcpIpProtocol value)
        {
            // Maps the port monitor's nested protocol enum by name, so a protocol with no matching
            // model member throws.
            return (TcpIpProtocol) Enum.Parse(typeof(TcpIpProtocol), value.ToString());
        }
        
    }
}

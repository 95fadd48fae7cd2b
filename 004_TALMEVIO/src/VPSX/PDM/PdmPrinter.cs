using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Win32;
using Microsoft.Win32;

namespace TALMEVIO.VPSX.PDM;

[SupportedOSPlatform("windows")]
public class PdmPrinter
{
    /// <summary>
    /// URL for Printer Definition.
    /// </summary>
    public string IppUrl { get; set; } // this is actually in the kyName from the registry
    public string BaseName { get; set; }
    public string DriverIndex { get; set; }

    public int Flags { get; set; }
    /// <summary>
    /// Port is either USB001 (USB printer) or a TCP/IP address.
    /// </summary>
    public string PortName { get; set; }
    public int PrinterType { get; set; }

    /// <summary>
    /// The date time that VPSX updated this Printer Definition.
    /// </summary>
    public DateTimeOffset VPSXDate { get; set; }
    public bool NonGateway { get; set; }

    public PdmPrinter()
     {
     }
     public override string ToString()
     {
         return $"IPP URL: {IppUrl}, Base Name: {BaseName}";
     }
    /// <summary>
    /// Given a registry key name, fill in the Printer Definition fields.
    /// </summary>
    /// <param name="keyName_"></param>
    public PdmPrinter(string keyName_, RegistryKey key_)
    {
        // Registry access is Windows only, so any other platform fails here before a key is read.
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();
        
        // The printer's IPP URL is the registry key name itself, not a value stored under the key.
        IppUrl = keyName_;

        object value_ = key_.GetValue("BaseName");
        if (value_ != null)
            BaseName = value_.ToString();

        value_ = key_.GetValue("DriverIndex");
        if (value_ != null)
            DriverIndex = value_.ToString();

        // The cast needs a REG_DWORD value; any other registry type throws InvalidCastException.
        value_ = key_.GetValue("Flags");
        if (value_ != null)
            Flags = (int)value_;

        value_ = key_.GetValue("PortName");
        if (value_ != null)
            PortName = value_.ToString();

        value_ = key_.GetValue("PrinterType");
        if (value_ != null)
            PrinterType = (int)value_;

        value_ = key_.GetValue("VPSXDate");
        if (value_ != null)
        {
            // VPSXDate must be REG_BINARY; a byte array of any length other than 8 leaves the
            // default value in place.
            var bytes = (byte[])value_;
            if (bytes.Length == 8)
            {
                // convert Unix time to .NET Core DateTimeOffset
                VPSXDate = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero).AddSeconds(BitConverter.ToInt64(bytes, 0));
            }
        }

        // Convert.ToInt32 takes either a DWORD or a numeric string; a missing value means false.
        value_ = key_.GetValue("NonGateway");
        NonGateway = value_ != null && Convert.ToInt32(value_, CultureInfo.InvariantCulture) != 0;
    }
}

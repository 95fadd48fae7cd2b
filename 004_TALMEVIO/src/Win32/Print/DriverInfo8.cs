using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// DRIVER_INFO_8W. The pszz members are double-NUL-terminated lists, so they stay pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DriverInfo8
{
    public uint cVersion;
    public string pName;
    public string pEnvironment;
    public string pDriverPath;
    public string pDataFile;
    public string pConfigFile;
    public string pHelpFile;
    public IntPtr pDependentFiles;
    public string pMonitorName;
    public string pDefaultDataType;
    public IntPtr pszzPreviousNames;
    public FILETIME ftDriverDate;
    public ulong dwlDriverVersion;
    public string pszMfgName;
    public string pszOEMUrl;
    public string pszHardwareID;
    public string pszProvider;
    public string pszPrintProcessor;
    public string pszVendorSetup;
    public IntPtr pszzColorProfiles;
    public string pszInfPath;
    public PrinterDriverAttributeFlags dwPrinterDriverAttributes;
    public IntPtr pszzCoreDriverDependencies;
    public FILETIME ftMinInboxDriverVerDate;
    public ulong dwlMinInboxDriverVersion;
}

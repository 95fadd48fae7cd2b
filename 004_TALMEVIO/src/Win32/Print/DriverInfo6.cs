using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// DRIVER_INFO_6W. The pDependentFiles and pszzPreviousNames lists are double-NUL-terminated, so
/// they stay pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DriverInfo6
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
}

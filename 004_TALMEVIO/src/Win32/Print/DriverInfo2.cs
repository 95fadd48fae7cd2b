using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// DRIVER_INFO_2W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DriverInfo2
{
    public uint cVersion;
    public string pName;
    public string pEnvironment;
    public string pDriverPath;
    public string pDataFile;
    public string pConfigFile;
}

using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print.PortMonitors.TCPMON
{
    /// <summary>
    /// CONFIG_INFO_DATA_1, the input of the GetConfigInfo XCV call. Reserved must be zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TcpmonConfigInfoData1
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] Reserved;
        public uint dwVersion;
    }
}

using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print.PortMonitors.TCPMON
{
    /// <summary>
    /// DELETE_PORT_DATA_1, the input of the DeletePort XCV call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct TcpmonDeletePortData1
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sztPortName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 98)]
        public byte[] Reserved;
        public uint dwVersion;
        public uint dwReserved;
    }
}

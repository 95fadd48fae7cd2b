using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// WTS_SESSION_INFOW, one entry of WTSEnumerateSessions.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct SessionInfo
{
    public uint SessionId;
    public string WinStationName;
    public SessionConnectState State;
}

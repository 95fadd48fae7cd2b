using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// WTS_SESSION_INFO_1W, one entry of WTSEnumerateSessionsEx at level 1.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct SessionInfo1
{
    public uint ExecEnvId;
    public SessionConnectState State;
    public uint SessionId;
    public string SessionName;
    public string HostName;
    public string UserName;
    public string DomainName;
    public string FarmName;
}

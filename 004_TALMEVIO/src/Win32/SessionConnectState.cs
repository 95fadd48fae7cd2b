namespace TALMEVIO.Win32;

/// <summary>
/// WTS_CONNECTSTATE_CLASS, the connection state of a terminal services session.
/// </summary>
public enum SessionConnectState : int
{
    Active = 0,
    Connected = 1,
    ConnectQuery = 2,
    Shadow = 3,
    Disconnected = 4,
    Idle = 5,
    Listen = 6,
    Reset = 7,
    Down = 8,
    Init = 9,
}

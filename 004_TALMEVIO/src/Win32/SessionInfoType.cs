namespace TALMEVIO.Win32;

/// <summary>
/// WTS_TYPE_CLASS, which tells WTSFreeMemoryEx what kind of buffer it frees.
/// </summary>
public enum SessionInfoType : int
{
    ProcessInfoLevel0 = 0,
    ProcessInfoLevel1 = 1,
    SessionInfoLevel1 = 2,
}

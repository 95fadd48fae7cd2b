using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// SYSTEMTIME. The spooler reports job submission times in UTC.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct SystemTime
{
    public ushort Year;
    public ushort Month;
    public ushort DayOfWeek;
    public ushort Day;
    public ushort Hour;
    public ushort Minute;
    public ushort Second;
    public ushort Milliseconds;
}

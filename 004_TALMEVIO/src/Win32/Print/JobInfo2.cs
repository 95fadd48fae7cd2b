using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// JOB_INFO_2W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct JobInfo2
{
    public uint JobId;
    public string PrinterName;
    public string MachineName;
    public string UserName;
    public string Document;
    public string NotifyName;
    public string Datatype;
    public string PrintProcessor;
    public string Parameters;
    public string DriverName;
    public IntPtr DevMode;
    public string StatusDesc;
    public IntPtr SecurityDescriptor;
    public uint Status;
    public uint Priority;
    public uint Position;
    public uint StartTime;
    public uint UntilTime;
    public uint TotalPages;
    public uint Size;
    public SystemTime Submitted;
    public uint Time;
    public uint PagesPrinted;
}

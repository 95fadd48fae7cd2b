using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// JOB_INFO_1W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct JobInfo1
{
    public uint JobId;
    public string PrinterName;
    public string MachineName;
    public string UserName;
    public string Document;
    public string Datatype;
    public string StatusDesc;
    public uint Status;
    public uint Priority;
    public uint Position;
    public uint TotalPages;
    public uint PagesPrinted;
    public SystemTime Submitted;
}

namespace TALMEVIO.Win32;

/// <summary>
/// The JOB_NOTIFY_FIELD_* values tracked by the change monitor. The monitor registers every member
/// of this enum, so only fields the spooler reports are listed.
/// </summary>
public enum JobNotificationField : ushort
{
    PrinterName = 0x00,
    MachineName = 0x01,
    PortName = 0x02,
    UserName = 0x03,
    NotifyName = 0x04,
    DataType = 0x05,
    PrintProcessor = 0x06,
    Parameters = 0x07,
    DriverName = 0x08,
    DevMode = 0x09,
    Status = 0x0A,
    StatusString = 0x0B,
    Document = 0x0D,
    Priority = 0x0E,
    Position = 0x0F,
    Submitted = 0x10,
    Time = 0x13,
    TotalPages = 0x14,
    PagesPrinted = 0x15,
    TotalBytes = 0x16,
}

namespace TALMEVIO.Win32;

/// <summary>
/// The PRINTER_NOTIFY_FIELD_* values tracked by the change monitor. The monitor registers every
/// member of this enum, so only fields the spooler reports are listed.
/// </summary>
public enum PrinterNotificationField : ushort
{
    ServerName = 0x00,
    PrinterName = 0x01,
    ShareName = 0x02,
    PortName = 0x03,
    DriverName = 0x04,
    Comment = 0x05,
    Location = 0x06,
    DevMode = 0x07,
    SeparatorFile = 0x08,
    PrintProcessor = 0x09,
    Parameters = 0x0A,
    DataType = 0x0B,
    Attributes = 0x0D,
    Priority = 0x0E,
    DefaultPriority = 0x0F,
    Status = 0x12,
    JobCount = 0x14,
    AveragePPM = 0x15,
}

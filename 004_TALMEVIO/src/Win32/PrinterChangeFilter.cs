namespace TALMEVIO.Win32;

/// <summary>
/// The PRINTER_CHANGE_* conditions of FindFirstPrinterChangeNotification, also reported back by
/// FindNextPrinterChangeNotification. ChangePrinter and ChangeJob cover every printer and every
/// job condition.
/// </summary>
[Flags]
public enum PrinterChangeFilter : uint
{
    None = 0,
    AddPrinter = 0x00000001,
    PRINTER_CHANGE_ADD_PRINTER = AddPrinter,
    SetPrinter = 0x00000002,
    DeletePrinter = 0x00000004,
    PRINTER_CHANGE_DELETE_PRINTER = DeletePrinter,
    FailedConnectionPrinter = 0x00000008,
    ChangePrinter = 0x000000FF,
    AddJob = 0x00000100,
    SetJob = 0x00000200,
    DeleteJob = 0x00000400,
    WriteJob = 0x00000800,
    ChangeJob = 0x0000FF00,
    AddForm = 0x00010000,
    SetForm = 0x00020000,
    DeleteForm = 0x00040000,
    ChangeForm = 0x00070000,
    AddPort = 0x00100000,
    ConfigurePort = 0x00200000,
    DeletePort = 0x00400000,
    ChangePort = 0x00700000,
    AddPrintProcessor = 0x01000000,
    DeletePrintProcessor = 0x04000000,
    ChangePrintProcessor = 0x07000000,
    ServerChange = 0x08000000,
    AddPrinterDriver = 0x10000000,
    SetPrinterDriver = 0x20000000,
    DeletePrinterDriver = 0x40000000,
    ChangePrinterDriver = 0x70000000,
    All = 0x7777FFFF,
    Timeout = 0x80000000,
}

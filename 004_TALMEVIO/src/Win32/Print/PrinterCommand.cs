namespace TALMEVIO.Win32.Print;

/// <summary>
/// The PRINTER_CONTROL_* commands of SetPrinter. None applies only the info structure.
/// </summary>
internal enum PrinterCommand : uint
{
    None = 0,
    Pause = 1,
    Resume = 2,
    Purge = 3,
    SetStatus = 4,
}

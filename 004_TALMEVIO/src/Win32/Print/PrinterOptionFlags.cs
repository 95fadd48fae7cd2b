namespace TALMEVIO.Win32.Print;

/// <summary>
/// The PRINTER_OPTION_* flags of PRINTER_OPTIONS, passed to OpenPrinter2.
/// </summary>
[Flags]
public enum PrinterOptionFlags : uint
{
    None = 0,
    NoCache = 0x00000001,
    Cache = 0x00000002,
    ClientChange = 0x00000004,
    NoClientData = 0x00000008,
}

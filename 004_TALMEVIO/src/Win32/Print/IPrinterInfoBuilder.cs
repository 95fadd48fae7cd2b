namespace TALMEVIO.Win32.Print;

/// <summary>
/// Turns one PRINTER_INFO_n struct into a <see cref="PrinterInfo"/>. The level, the struct layout
/// read by Create and the stride from GetStructSize must belong together.
/// </summary>
internal interface IPrinterInfoBuilder
{
    PrinterInfo Create(IntPtr ptr_);
    uint GetPrinterInfoLevel();
    int GetStructSize();
}

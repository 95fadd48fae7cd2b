namespace TALMEVIO.Win32.Print.ChangeMonitor;

/// <summary>
/// Adds an <see cref="Id"/> property to the printer info.
/// </summary>
internal sealed class PrinterInfoWithId : PrinterInfo
{
    /// <summary>
    /// The printer's ID.
    /// </summary>
    public uint Id { get; set; }
};

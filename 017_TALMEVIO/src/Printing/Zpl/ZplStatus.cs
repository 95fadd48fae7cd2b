namespace TALMEVIO.Printing.Zpl;

/// <summary>
/// The flags of a ZPL printer's host status answer (~HS) that stop printing.
/// </summary>
public class ZplStatus
{
    /// <summary>
    /// Set when the status could not be queried or read; the flags are then not valid.
    /// </summary>
    public string? ErrorMessage { get; set; }

    public bool Paused { get; set; }

    /// <summary>
    /// The receive buffer is full.
    /// </summary>
    public bool BufferFull { get; set; }

    /// <summary>
    /// The print head is in the up (open) position.
    /// </summary>
    public bool HeadUp { get; set; }

    public bool OverTemp { get; set; }

    public bool PaperOut { get; set; }

    public bool RibbonOut { get; set; }
}

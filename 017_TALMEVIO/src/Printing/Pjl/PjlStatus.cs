using System;

namespace TALMEVIO.Printing.Pjl;

/// <summary>
/// A printer's answer to "@PJL INFO STATUS": CODE, DISPLAY and ONLINE. The Is* conditions are read
/// from the status code, whose thousands place names the category (see <see cref="PjlStatusCode"/>).
/// </summary>
public class PjlStatus
{
    /// <summary>
    /// Set when the status could not be queried or read; the other values are then not valid.
    /// </summary>
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// The text on the printer's front panel, e.g. "00 READY".
    /// </summary>
    public string? Display { get; set; }

    public bool Online { get; set; }

    /// <summary>
    /// The CODE value as sent, including tray or bin digits that have no named member, e.g. 41201.
    /// </summary>
    public int RawStatusCode { get; set; }

    /// <summary>
    /// The named code for RawStatusCode, or Unknown when the code has no member.
    /// </summary>
    public PjlStatusCode StatusCode => Enum.IsDefined(typeof(PjlStatusCode), RawStatusCode) ? (PjlStatusCode)RawStatusCode : PjlStatusCode.Unknown;

    private int Category => RawStatusCode / 1000;

    public bool IsDiskFull => RawStatusCode == (int)PjlStatusCode.FileSystemDiskFull;

    /// <summary>
    /// The paper jam categories (42xyy, 44xyy) and the single jam and misfeed codes.
    /// </summary>
    public bool IsPaperJam => Category == 42 || Category == 44
        || RawStatusCode == (int)PjlStatusCode.PaperJam
        || RawStatusCode == (int)PjlStatusCode.RemoveDuplexJam
        || RawStatusCode == (int)PjlStatusCode.PaperMisfeed;

    /// <summary>
    /// A cartridge must be installed; toner low alone does not count.
    /// </summary>
    public bool IsInkTonerEmpty => RawStatusCode == (int)PjlStatusCode.InstallTonerOrInkCartridge
        || RawStatusCode == (int)PjlStatusCode.NoMicrToner;

    public bool IsTrayMissing => RawStatusCode == (int)PjlStatusCode.InstallTray
        || RawStatusCode == (int)PjlStatusCode.IncompleteTray3Installed;

    /// <summary>
    /// Foreground paper loading (41xyy): the printer waits for paper to be loaded.
    /// </summary>
    public bool IsOutOfPaper => Category == 41;

    /// <summary>
    /// Output bin status (15xxy) or a request to empty the bin.
    /// </summary>
    public bool IsOutputBinFill => Category == 15
        || RawStatusCode == (int)PjlStatusCode.RemovePaperFromBin;
}

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

/// <summary>
/// Types of control files within the LPR protocol
/// </summary>
public enum ControlLineType : byte
{
    /// <summary>
    /// Each value is the ASCII code of the line's first character, which Write emits directly and
    /// Parse reads back.
    /// </summary>
    BannerPageClass = 67,
    HostName = 72,
    IndexPrinting = 73,
    JobName = 74,
    PrintBanner = 76,
    MailWhenPrinted = 77,
    FileName = 78,
    UserID = 80,
    SymbolicLinkData = 83,
    Title = 84,
    UnlinkDataFile = 85,
    OutputWidth = 87,
    /// <summary>
    /// Font lines use digit characters, whereas print formats use lower case letters.
    /// </summary>
    TroffRFont = 49,
    TroffIFont = 50,
    TroffBFont = 51,
    TroffSFont = 52,
    /// <summary>
    /// Lower case codes choose the print format, each matching a PrintFileMode member.
    /// </summary>
    PlotCIF = 99,
    PrintDVI = 100,
    PrintFormatted = 102,
    Plot = 103,
    PrintLeavingControlCharacters = 108,
    PrintDitroff = 110,
    PrintPostScript = 111,
    PrintPrFormat = 112,
    PrintFortranCarriageControl = 114,
    PrintTroff = 116,
    PrintRaster = 118
}

/// <summary>
/// Enumerated values for the type of LPR print job specified on a job
/// </summary>
public enum PrintFileMode
{
	/// <summary>
	/// Member order does not follow the codes; each letter in the comments is the control code that
	/// selects the mode.
	/// </summary>
	PlotCIF, // c
	PrintDVI, // d
	PrintFormatted, // f
	Plot, // g
	PrintLeavingControlCharacters, // l
	PrintDitroff, // n
	PrintPostScript, // o
	PrintPrFormat, // p
	PrintFortranCarriageControl, // r
	PrintTroff, // t
	PrintRaster // v
}

namespace TALMEVIO.PDL;

public enum PDLType
{
    /// <summary>
    /// Invalid is negative and Unknown is zero, so a default value means Unknown.
    /// </summary>
    Invalid = -1,
    Unknown = 0,
    Text,			// ASCII text file
    Binary,			// Binary file of some sort (generic)

    // Various PDLs we know about.

    PCL,			// PCL 3/4/5e/5c
    /// <summary>
    /// Members without an explicit value number upward from Binary, so new members must be added at
    /// the end or stored values shift.
    /// </summary>
    PS,				// PS ASCII. Capture also found some binary PS.
    SAPGOF,			// SAP GOF. A PCL XL file actually
    XES,			// Xerox Extensible Spool
    LCDS,			// LCDS (Magic number missing)
    AFPDS,			// AFP (Advanced function printing data stream) (Magic number missing)
    PDF,			// Adobe PDF
    TIFF,			// Tagged image file format
    HPGL,			// HPGL
    Word,			// MS Word document
    HTML,			// HTML file
    JPEG,			// Image file JPEG variant
    Excel,			// MS Excel file
    MOV,			// Quicktime MOV files
    AVI,			// AVI files (Movies)
    PPT,			// PowerPoint files (Actually MS PowerPoint Binary formats)
    RTF,			// Rich text file
    WAV,			// Waveform Audio
    MPG,			// MPEG video files
    ZIP,			// Zip files
    TAR,			// TAR files
    XML,			// XML print files
    PCL6,			// PCL-XL files (Also known as PXL)
    SAPGOF2,		// Fonts name differ from SAPGOF
    ZPL,			// Zebra Printer Language
    IPL,			// Intermec Printer Language
    PRE,			// Prescribe language. This has generic support
    MMD,			// Konica Minolta PD-1
    SAPRDI,			// SAP RDI Format
    XLSX,			// Microsoft Office Open XML Format Spreadsheet file
    DOCX,			// Microsoft Office Open XML formats word Document
    PPTX,			// Microsoft PowerPoint Open XML Format presentation file.
    XPS,			// Microsoft XML Paper Specification (XPS) formats document
    SAPWIN,			// SAP Roll Man GZ2W Format
    ESCP,			// ESC/P Printer Language
    IGP,			// IBM AFP Image Data (AFP Image)
    PNG,			// PNG Image Format
    XFF,			// Xerox Feature File
    /// <summary>
    /// Kept far from the sequential members so that new formats cannot collide with it.
    /// </summary>
    PJL = 999,		// PJL commands, specific contents will be in PJL parser files
    All = 1000,		// Commands that apply to every PDL (PJL header commands)
}

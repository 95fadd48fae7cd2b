/*
 * Abstract control line shared by every entry of a control file. A line on the wire is one type
 * byte followed by operand text and a newline. CreateByType maps a parsed type byte to a fresh,
 * empty subclass instance, ParseOperands fills it from the text after that byte, GetOperands
 * produces the text for Write, and Apply pushes the values onto an LPRJob. Subclasses supply only
 * the three abstract members.
 */
using System.Text;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public abstract class ControlLine
{
    public ControlLineType ControlLineType { get; private set; }

    protected ControlLine(ControlLineType type_)
    {
        ControlLineType = type_;
    }

    /// <summary>
    /// Returns a new instance with default values for each defined type, or null for any other
    /// byte; ControlFile.Parse checks the enum first, so it never gets null.
    /// </summary>
    public static ControlLine? CreateByType(ControlLineType type_)
    {
        switch (type_) {
            case ControlLineType.BannerPageClass:
                return new BannerPageClass();
            case ControlLineType.FileName:
                return new FileName();
            case ControlLineType.HostName:
                return new HostName();
            case ControlLineType.IndexPrinting:
                return new IndentPrinting();
            case ControlLineType.JobName:
                return new JobName();
            case ControlLineType.MailWhenPrinted:
                return new MailWhenPrinted();
            case ControlLineType.OutputWidth:
                return new OutputWidth();
            case ControlLineType.Plot:
                return new Plot();
            case ControlLineType.PlotCIF:
                return new PlotCIF();
            case ControlLineType.PrintBanner:
                return new PrintBannerPage();
            case ControlLineType.PrintDitroff:
                return new PrintDitroff();
            case ControlLineType.PrintDVI:
                return new PrintDVI();
            case ControlLineType.PrintFormatted:
                return new PrintFormatted();
            case ControlLineType.PrintFortranCarriageControl:
                return new PrintFortranCarriageControl();
            case ControlLineType.PrintLeavingControlCharacters:
                return new PrintLeavingControlCharacters();
            case ControlLineType.PrintPostScript:
                return new PrintPostScript();
            case ControlLineType.PrintPrFormat:
                return new PrintPrFormat();
            case ControlLineType.PrintRaster:
                return new PrintRaster();
            case ControlLineType.PrintTroff:
                return new PrintTroff();
            case ControlLineType.SymbolicLinkData:
                return new SymbolicLinkData();
            case ControlLineType.Title:
                return new Title();
            case ControlLineType.TroffBFont:
                return new TroffBFont();
            case ControlLineType.TroffIFont:
                return new TroffIFont();
            case ControlLineType.TroffRFont:
                return new TroffRFont();
            case ControlLineType.TroffSFont:
                return new TroffSFont();
            case ControlLineType.UnlinkDataFile:
                return new UnlinkDataFile();
            case ControlLineType.UserID:
                return new UserID();
            default:
                return null;
        }
    }
    public void Write(Stream str_, Encoding enc_)
    {
        // The type byte is written raw, not through the encoding, so it matches the enum value
        // exactly; for a HostName line with Host "abc" the stream gets byte 72, then the encoded
        // text "abc\n".
        str_.WriteByte((byte)this.ControlLineType);
        StringBuilder sb = new StringBuilder();
        string? val = GetOperands();
        // A null or empty operand still yields a terminated line holding just the type byte and
        // the newline.
        if (!string.IsNullOrEmpty(val)) {
            sb.Append(val);
        }
        sb.Append('\n');
        byte[] bytes = enc_.GetBytes(sb.ToString());
        str_.Write(bytes, 0, bytes.Length);
    }

    public abstract string? GetOperands();
    public abstract void ParseOperands(string operands_);
    public abstract void Apply(LPRJob job_);
}

/*
 * File-bearing line whose Apply copies File to the job's TroffBFontFile, unlike the print-mode
 * lines.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class TroffBFont : BaseFileLine
{
    public TroffBFont() : base(ControlLineType.TroffBFont) { }

    public TroffBFont(string? file_) : base(file_, ControlLineType.TroffBFont) { }

    public override void Apply(LPRJob job_)
    {
        job_.TroffBFontFile = File;
    }
}

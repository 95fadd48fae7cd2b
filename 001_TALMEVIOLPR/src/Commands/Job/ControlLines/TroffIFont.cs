/*
 * File-bearing line whose Apply copies its File unchanged to the job's TroffIFontFile.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class TroffIFont : BaseFileLine
{
    public TroffIFont() : base(ControlLineType.TroffIFont) { }

    public TroffIFont(string? file_) : base(file_, ControlLineType.TroffIFont) { }

    public override void Apply(LPRJob job_)
    {
        job_.TroffIFontFile = File;
    }
}

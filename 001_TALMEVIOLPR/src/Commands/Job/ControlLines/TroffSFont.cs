/*
 * File-bearing line whose Apply copies its File into the job's TroffSFontFile.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class TroffSFont : BaseFileLine
{
    public TroffSFont() : base(ControlLineType.TroffSFont) { }

    public TroffSFont(string? file_) : base(file_, ControlLineType.TroffSFont) { }

    public override void Apply(LPRJob job_)
    {
        job_.TroffSFontFile = File;
    }
}

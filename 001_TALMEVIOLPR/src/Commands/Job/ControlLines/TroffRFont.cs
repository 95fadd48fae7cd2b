/*
 * File-bearing line whose Apply passes its File on as the job's TroffRFontFile.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class TroffRFont : BaseFileLine
{
    public TroffRFont() : base(ControlLineType.TroffRFont) { }

    public TroffRFont(string? file_) : base(file_, ControlLineType.TroffRFont) { }

    public override void Apply(LPRJob job_)
    {
        job_.TroffRFontFile = File;
    }
}

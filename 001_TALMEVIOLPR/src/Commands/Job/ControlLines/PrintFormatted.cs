/*
 * File-bearing line setting the job's PrintMode to PrintFormatted; its File stays on the line, not
 * the job.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintFormatted : BaseFileLine
{
    public PrintFormatted() : base(ControlLineType.PrintFormatted) { }

    public PrintFormatted(string? file_) : base(file_, ControlLineType.PrintFormatted) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintFormatted;
    }
}

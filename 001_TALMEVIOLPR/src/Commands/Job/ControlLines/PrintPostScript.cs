/*
 * File-bearing line setting the job's PrintMode to PrintPostScript; File itself is not copied to
 * the job.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintPostScript : BaseFileLine
{
    public PrintPostScript() : base(ControlLineType.PrintPostScript) { }

    public PrintPostScript(string? file_) : base(file_, ControlLineType.PrintPostScript) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintPostScript;
    }
}

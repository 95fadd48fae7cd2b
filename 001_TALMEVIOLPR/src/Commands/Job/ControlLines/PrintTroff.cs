/*
 * File-bearing line setting the job's PrintMode to PrintTroff; the file name is not passed to the
 * job.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintTroff : BaseFileLine
{
    public PrintTroff() : base(ControlLineType.PrintTroff) { }

    public PrintTroff(string? file_) : base(file_, ControlLineType.PrintTroff) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintTroff;
    }
}

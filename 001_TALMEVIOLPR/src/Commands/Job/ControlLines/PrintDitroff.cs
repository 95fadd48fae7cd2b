/*
 * File-bearing line that sets the job's PrintMode to PrintDitroff; a later print line in
 * ApplyToJob order overwrites it.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintDitroff : BaseFileLine
{
    public PrintDitroff() : base(ControlLineType.PrintDitroff) { }

    public PrintDitroff(string? file_) : base(file_, ControlLineType.PrintDitroff) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintDitroff;
    }
}

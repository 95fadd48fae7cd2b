/*
 * File-bearing line whose Apply sets the job's PrintMode to PrintDVI; File is not copied.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintDVI : BaseFileLine
{
    public PrintDVI() : base(ControlLineType.PrintDVI) { }

    public PrintDVI(string? file_) : base(file_, ControlLineType.PrintDVI) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintDVI;
    }
}

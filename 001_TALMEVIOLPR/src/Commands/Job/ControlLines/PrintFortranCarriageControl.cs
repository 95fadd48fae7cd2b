/*
 * File-bearing line setting the job's PrintMode to PrintFortranCarriageControl; when several print
 * lines are applied, the last one's mode remains.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintFortranCarriageControl : BaseFileLine
{
    public PrintFortranCarriageControl() : base(ControlLineType.PrintFortranCarriageControl) { }

    public PrintFortranCarriageControl(string? file_) : base(file_, ControlLineType.PrintFortranCarriageControl) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintFortranCarriageControl;
    }
}

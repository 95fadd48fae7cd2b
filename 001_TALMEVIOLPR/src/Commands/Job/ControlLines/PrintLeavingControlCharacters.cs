/*
 * File-bearing line setting the job's PrintMode to PrintLeavingControlCharacters; File is written
 * and parsed unchanged by the base class but not copied to the job.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintLeavingControlCharacters : BaseFileLine
{
    public PrintLeavingControlCharacters() : base(ControlLineType.PrintLeavingControlCharacters) { }

    public PrintLeavingControlCharacters(string? file_) : base(file_, ControlLineType.PrintLeavingControlCharacters) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintLeavingControlCharacters;
    }
}

/*
 * File-bearing line whose Apply sets the job's PrintMode to Plot; File itself is not passed on.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class Plot : BaseFileLine
{
    public Plot() : base(ControlLineType.Plot) { }

    public Plot(string? file_) : base(file_, ControlLineType.Plot) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.Plot;
    }
}

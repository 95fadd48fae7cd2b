/*
 * File-bearing line whose Apply sets the job's PrintMode to PlotCIF; File is not copied to the
 * job.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PlotCIF : BaseFileLine
{
    public PlotCIF() : base(ControlLineType.PlotCIF) { }

    public PlotCIF(string? file_) : base(file_, ControlLineType.PlotCIF) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PlotCIF;
    }
}

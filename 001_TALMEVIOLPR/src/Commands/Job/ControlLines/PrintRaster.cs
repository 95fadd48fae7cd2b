/*
 * File-bearing line setting the job's PrintMode to PrintRaster; File stays on the line only.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintRaster : BaseFileLine
{
    public PrintRaster() : base(ControlLineType.PrintRaster) { }

    public PrintRaster(string? file_) : base(file_, ControlLineType.PrintRaster) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintRaster;
    }
}

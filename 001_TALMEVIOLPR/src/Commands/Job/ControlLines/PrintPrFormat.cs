/*
 * File-bearing line setting the job's PrintMode to PrintPrFormat; a later print line applied to
 * the same job overwrites it.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintPrFormat : BaseFileLine
{
    public PrintPrFormat() : base(ControlLineType.PrintPrFormat) { }

    public PrintPrFormat(string? file_) : base(file_, ControlLineType.PrintPrFormat) { }

    public override void Apply(LPRJob job_)
    {
        job_.PrintMode = PrintFileMode.PrintPrFormat;
    }
}

/*
 * Control line naming a data file to unlink; Apply only sets the job's UnlinkDataFile flag, and
 * File is kept for parsing and writing, untruncated.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class UnlinkDataFile : ControlLine
{
    public string? File { get; set; }

    public UnlinkDataFile() : base(ControlLineType.UnlinkDataFile) { }

    public UnlinkDataFile(string? file_) : base(ControlLineType.UnlinkDataFile)
    {
        File = file_;
    }

    public override string? GetOperands() => File;

    public override void ParseOperands(string operands_)
    {
        File = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.UnlinkDataFile = true;
    }
}

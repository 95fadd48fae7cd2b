/*
 * Control line with the name of the file being printed; Apply copies it to the job's FileName.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class FileName : ControlLine
{
    public string? Name { get; set; }

    public FileName() : base(ControlLineType.FileName) { }

    public FileName(string? name_) : base(ControlLineType.FileName)
    {
        Name = name_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 131; parsing keeps the full text.
        return (Name == null ? null : Name.Truncate(131));
    }

    public override void ParseOperands(string operands_)
    {
        Name = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.FileName = Name;
    }
}

/*
 * Control line with the job name, copied to the job's JobName when applied.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class JobName : ControlLine
{
    public string? Name { get; set; }

    public JobName() : base(ControlLineType.JobName) { }

    public JobName(string? name_) : base(ControlLineType.JobName)
    {
        Name = name_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 99; parsed names are stored untruncated.
        return (Name == null ? null : Name.Truncate(99));
    }

    public override void ParseOperands(string operands_)
    {
        Name = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.JobName = Name;
    }
}

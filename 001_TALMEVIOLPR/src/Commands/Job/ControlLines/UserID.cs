/*
 * Control line with the submitting user's name, copied by Apply to the job's User.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class UserID : ControlLine
{
    public string? Name { get; set; }

    public UserID() : base(ControlLineType.UserID) { }

    public UserID(string? name_) : base(ControlLineType.UserID)
    {
        Name = name_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 31; the parsed name is stored whole.
        return (Name == null ? null : Name.Truncate(31));
    }

    public override void ParseOperands(string operands_)
    {
        Name = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.User = Name;
    }
}

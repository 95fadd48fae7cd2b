/*
 * Control line naming the user to notify once printed; Apply copies it to the job's
 * MailWhenPrintedUser.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class MailWhenPrinted : ControlLine
{
    public string? User { get; set; }

    public MailWhenPrinted() : base(ControlLineType.MailWhenPrinted) { }

    public MailWhenPrinted(string? user_) : base(ControlLineType.MailWhenPrinted)
    {
        User = user_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 31, while ParseOperands keeps the full text.
        return (User == null ? null : User.Truncate(31));
    }

    public override void ParseOperands(string operands_)
    {
        User = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.MailWhenPrintedUser = User;
    }
}

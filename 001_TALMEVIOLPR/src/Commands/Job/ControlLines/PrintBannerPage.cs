/*
 * Control line requesting a banner page; Apply only sets the job's PrintBannerPage flag, while
 * User is kept just for parsing and writing, without truncation.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class PrintBannerPage : ControlLine
{
    public string? User { get; set; }

    public PrintBannerPage() : base(ControlLineType.PrintBanner) { }

    public PrintBannerPage(string? user_) : base(ControlLineType.PrintBanner)
    {
        User = user_;
    }

    public override string? GetOperands() => User;

    public override void ParseOperands(string operands_)
    {
        User = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.PrintBannerPage = true;
    }
}

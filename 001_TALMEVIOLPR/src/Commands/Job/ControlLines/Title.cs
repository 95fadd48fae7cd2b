/*
 * Control line with the job title, which Apply copies to the job's Title.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class Title : ControlLine
{
    public string? Value { get; set; }

    public Title() : base(ControlLineType.Title) { }

    public Title(string? title_) : base(ControlLineType.Title)
    {
        Value = title_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 79; parsing keeps the full title.
        return (Value == null ? null : Value.Truncate(79));
    }

    public override void ParseOperands(string operands_)
    {
        Value = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.Title = Value;
    }
}

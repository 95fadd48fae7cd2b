/*
 * Control line carrying a banner page class name, which is copied onto the job's BannerClass when
 * applied.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class BannerPageClass : ControlLine
{
    public string? Name { get; set; }

    public BannerPageClass() : base(ControlLineType.BannerPageClass) { }

    public BannerPageClass(string? name_) : base(ControlLineType.BannerPageClass)
    {
        Name = name_;
    }

    public override string? GetOperands()
    {
        // Only the written form is cut by Truncate to 31; parsed text is stored whole.
        return (Name == null ? null : Name.Truncate(31));
    }

    public override void ParseOperands(string operands_)
    {
        Name = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.BannerClass = Name;
    }
}

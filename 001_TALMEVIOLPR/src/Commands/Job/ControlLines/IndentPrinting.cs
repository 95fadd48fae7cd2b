/*
 * Control line whose optional integer count Apply copies to the job's Indent.
 */
using System.Globalization;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class IndentPrinting : ControlLine
{
    public int? Count { get; set; }

    public IndentPrinting() : base(ControlLineType.IndexPrinting) { }

    public IndentPrinting(int count_) : base(ControlLineType.IndexPrinting)
    {
        Count = count_;
    }

    public override string? GetOperands()
    {
        // No count gives an empty operand, and Write then emits only the type byte and newline.
        return (Count.HasValue ? Count.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
    }

    public override void ParseOperands(string operands_)
    {
        int val = 0;
        // Unparsable text leaves Count unchanged, which is null on a fresh instance.
        if (int.TryParse(operands_, out val)) {
            Count = val;
        }
    }

    public override void Apply(LPRJob job_)
    {
        job_.Indent = Count;
    }
}

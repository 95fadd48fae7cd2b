/*
 * Control line with an integer output width, copied to the job's OutputWidth on Apply.
 */
using System.Globalization;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class OutputWidth : ControlLine
{
    /// <summary>
    /// Defaults to 132, so a fresh instance whose operand fails to parse still applies 132.
    /// </summary>
    public int Width { get; set; } = 132;

    public OutputWidth() : base(ControlLineType.OutputWidth) { }

    public OutputWidth(int w_) : base(ControlLineType.OutputWidth)
    {
        Width = w_;
    }

    public override string? GetOperands()
    {
        return Width.ToString(CultureInfo.InvariantCulture);
    }

    public override void ParseOperands(string operands_)
    {
        int val = 0;
        if(int.TryParse(operands_, out val)) {
            Width = val;
        }
    }

    public override void Apply(LPRJob job_)
    {
        job_.OutputWidth = Width;
    }
}

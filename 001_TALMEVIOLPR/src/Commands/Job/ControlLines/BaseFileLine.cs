/*
 * Base for control lines whose single operand is a file name, kept and written unchanged;
 * subclasses define Apply.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public abstract class BaseFileLine : ControlLine
{
    public string? File { get; set; }

    protected BaseFileLine(ControlLineType type_) : base(type_) { }

    protected BaseFileLine(string? file_, ControlLineType type_) : base(type_)
    {
        File = file_;
    }

    public override string? GetOperands() => File;
    public override void ParseOperands(string operands_) => File = operands_;
}

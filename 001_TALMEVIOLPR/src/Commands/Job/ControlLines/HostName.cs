/*
 * Control line naming the host that sent the job; Apply stores it as the job's Host.
 */
using TALMEVIO.LPR.Extensions;

namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class HostName : ControlLine
{
    public string? Host { get; set; }

    public HostName() : base(ControlLineType.HostName) { }

    public HostName(string? host_) : base(ControlLineType.HostName)
    {
        Host = host_;
    }

    public override string? GetOperands()
    {
        // Written through Truncate with 31; the parsed value is kept whole.
        return (Host == null ? null : Host.Truncate(31));
    }

    public override void ParseOperands(string operands_)
    {
        Host = operands_;
    }

    public override void Apply(LPRJob job_)
    {
        job_.Host = Host;
    }
}

/*
 * Control line with device and inode numbers, copied by Apply to the job's symlink fields.
 */
namespace TALMEVIO.LPR.Commands.Job.ControlLines;

public class SymbolicLinkData : ControlLine
{
    public int DeviceNumber { get; set; }
    public int INodeNumber { get; set; }

    public SymbolicLinkData() : base(ControlLineType.SymbolicLinkData) { }

    public SymbolicLinkData(int dev_, int inode_) : base(ControlLineType.SymbolicLinkData)
    {
        DeviceNumber = dev_;
        INodeNumber = inode_;
    }

    public override string? GetOperands()
    {
        // Written as both numbers separated by a space: device 12 and inode 345 give "12 345".
        return $"{DeviceNumber} {INodeNumber}";
    }

    public override void ParseOperands(string operands_)
    {
        string[] parts = LPRUtils.SplitOperands(operands_);
        // Needs exactly two integer parts; otherwise both values stay as they were, 0 on a fresh
        // instance.
        if (parts.Length == 2 && int.TryParse(parts[0], out int a) && int.TryParse(parts[1], out int b)) {
            DeviceNumber = a;
            INodeNumber = b;
        }
    }

    public override void Apply(LPRJob job_)
    {
        job_.SymlinkDeviceNumber = DeviceNumber;
        job_.SymlinkINodeNumber = INodeNumber;
    }
}

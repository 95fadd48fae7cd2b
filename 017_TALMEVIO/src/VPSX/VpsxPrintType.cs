namespace TALMEVIO.VPSX
{
    using System;

    /// <summary>
    /// Both is PullPrint and DirectPrint combined.
    /// </summary>
    [Flags]
    public enum VpsxPrintType
    {
        None = 0,
        PullPrint = 0x01,
        DirectPrint = 0x02,
        Both = PullPrint | DirectPrint
    }
}

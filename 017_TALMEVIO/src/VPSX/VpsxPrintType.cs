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
        Both = PullPrint | DirectPrint,
        // Names used by callers: secure print is pull print, AllPrintTypes is Both.
        Pull = PullPrint,
        Secure = PullPrint,
        SecurePrint = PullPrint,
        Direct = DirectPrint,
        AllPrintTypes = Both
    }
}

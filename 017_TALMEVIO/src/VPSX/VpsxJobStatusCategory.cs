namespace TALMEVIO.VPSX
{
    using System;

    /// <summary>
    /// All is every category ORed together.
    /// </summary>
    [Flags]
    public enum VpsxJobStatusCategory
    {
        None = 0,
        Printed = 0x01,
        Queued = 0x02,
        Failed = 0x04,
        All = Printed | Queued | Failed,
        // Names used by callers for the same categories.
        Active = Queued,
        Success = Printed,
        Error = Failed
    }
}

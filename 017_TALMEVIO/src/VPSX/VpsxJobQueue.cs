namespace TALMEVIO.VPSX
{
    using System;

    /// <summary>
    /// Both is the combination of Output and Retained.
    /// </summary>
    [Flags]
    public enum VpsxJobQueue
    {
        None = 0x00,
        Output = 0x01,
        Retained = 0x02,
        Both = Output | Retained,
        // Names used by callers: active jobs wait in the output queue, completed jobs are
        // retained, AnyUserJobQueue is Both.
        Active = Output,
        Completed = Retained,
        AnyUserJobQueue = Both
    }
}

namespace TALMEVIO.LPR.Commands
{
    /// <summary>
    /// Byte values for the command codes received in an LPR connection
    /// </summary>
    public enum CommandType : byte
    {
        /// <summary>
        /// Values 1 to 5 are the first byte of a command line; the same values are reused below
        /// with a different meaning inside a job.
        /// </summary>
        PrintAnyWaitingJobs = 0x01,
        ReceivePrinterJob = 0x02,
        SendQueueStateShort = 0x03,
        SendQueueStateLong = 0x04,
        RemoveJobs = 0x05
    }
}

namespace TALMEVIO.LPR.Commands.Job
{
    /// <summary>
    /// The byte codes (in some cases portions of ASCII strings) to indicate what operation is being requested
    /// </summary>
    public enum JobSubCommandType : byte
    {
        /// <summary>
        /// Read only after a receive-job command, so these codes overlap the top-level codes
        /// without conflict.
        /// </summary>
        AbortJob = 0x01,
        ReceiveControlFile = (byte)'\x02',
        ReceiveDataFile = (byte)'\x03'
    }
}

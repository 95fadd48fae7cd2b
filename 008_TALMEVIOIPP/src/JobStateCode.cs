/*
 * Job state codes as ints, with Unknown (0) outside the range the other states use.
 */
namespace TALMEVIO.IPP
{
    public enum JobStateCode : int
    {
        Unknown = 0x00,
        Pending = 0x03,
        PendingHeld = 0x04,
        Processing = 0x05,
        ProcessingStopped = 0x06,
        Canceled = 0x07,
        Aborted = 0x08,
        Completed = 0x09,
    }
}

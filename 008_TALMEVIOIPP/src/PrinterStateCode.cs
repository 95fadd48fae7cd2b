/*
 * Printer state codes as ints, with Unknown (0) outside the range the other members use.
 */
namespace TALMEVIO.IPP
{
    public enum PrinterStateCode : int
    {
        Unknown = 0x00,
        Idle = 0x03,
        Processing = 0x04,
        Stopped = 0x05
    }
}

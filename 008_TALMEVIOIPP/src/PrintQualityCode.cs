/*
 * Print quality codes as ints, with Unknown (0) outside the range the other members use.
 */
namespace TALMEVIO.IPP
{
    public enum PrintQualityCode : int
    {
        Unknown = 0x00,
        Draft = 0x03,
        Normal = 0x04,
        High = 0x05
    }
}

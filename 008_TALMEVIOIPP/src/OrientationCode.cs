/*
 * Orientation codes as ints, with Unknown (0) outside the range the other members use.
 */
namespace TALMEVIO.IPP
{
    public enum OrientationCode : int
    {
        Unknown = 0x00,
        Portrait = 0x03,
        Landscape = 0x04,
        ReverseLandscape = 0x05,
        ReversePortrait = 0x06
    }
}

/*
 * Kinds of out-of-band value, with NotOutOfBand (0) for an ordinary value.
 */
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP
{
    /// <summary>
    /// Out-of-band values
    /// </summary>
    public enum OutOfBandValueType : int
    {
        NotOutOfBand = 0,
        Unsupported = 1,
        Unknown = 2,
        NoValue = 3
    }
}

/*
 * Finishing process codes stored as ints. Unknown (0) lies outside the range the other members
 * use, so it can serve as GetEnum's default.
 */
namespace TALMEVIO.IPP
{
    public enum FinishingCode : int
    {
        Unknown = 0x00,
        None = 0x03,
        Staple = 0x04,
        Punch = 0x05,
        Cover = 0x06,
        Bind = 0x07,
        SaddleStitch = 0x08,
        EdgeStitch = 0x09,
        /// <summary>
        /// The numbering jumps from 0x09 to 0x14 for the position-specific staple and stitch
        /// variants.
        /// </summary>
        StapleTopLeft = 0x14,
        StapleBottomLeft = 0x15,
        StapleTopRight = 0x16,
        StapleBottomRight = 0x17,
        EdgeStitchLeft = 0x18,
        EdgeStitchTop = 0x19,
        EdgeStitchRight = 0x1A,
        EdgeStitchBottom = 0x1B,
        StapleDualLeft = 0x1C,
        StapleDualTop = 0x1D,
        StapleDualRight = 0x1E,
        StapleDualBottom = 0x1F,
    }
}

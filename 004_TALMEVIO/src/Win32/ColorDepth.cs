/*
 * Colour depth codes: values up to 16 are single-bit codes, while 24 and 32 equal their bits per
 * pixel.
 */
namespace TALMEVIO.Win32;

public enum ColorDepth : ushort
{
    None            = 0,
    BitsPerPixel4   = 1,
    BitsPerPixel8   = 2,
    BitsPerPixel16  = 4,
    RGB3Bytes       = 8,
    BitsPerPixel15  = 16,
    BitsPerPixel24  = 24,
    BitsPerPixel32  = 32,
    /// <summary>
    /// The Bpp names are aliases holding identical values.
    /// </summary>
    Bpp4            = BitsPerPixel4,
    Bpp8            = BitsPerPixel8,
    Bpp16           = BitsPerPixel16,
    Bpp24Rgb        = RGB3Bytes,
    Bpp15           = BitsPerPixel15,
    Bpp24           = BitsPerPixel24,
    Bpp32           = BitsPerPixel32,
}

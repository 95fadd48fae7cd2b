namespace TALMEVIO.Win32;

/// <summary>
/// Low values are codes rather than bit counts: 4, 8 and 16 bpp are 1, 2 and 4, while 24 and 32
/// equal their bit counts.
/// </summary>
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
}

namespace TALMEVIO.PDL.PCL6;

/// <summary>
/// Values of the ColorSpace attribute (ubyte) of SetColorSpace.
/// </summary>
public enum PCL6ColorSpaceID : byte
{
	Gray = 1,
	RGB = 2,
	SRGB = 6,
}

namespace TALMEVIO.Win32.Print;

/// <summary>
/// The DC_* capability codes passed to DeviceCapabilities.
/// </summary>
internal enum DeviceCapability : ushort
{
    Duplex = 7,
    Personality = 25,
    Staple = 30,
    PrintRatePpm = 31,
    ColorDevice = 32,
}

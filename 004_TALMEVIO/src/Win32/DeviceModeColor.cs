namespace TALMEVIO.Win32;

/// <summary>
/// DEVMODE.dmColor (DMCOLOR_*). Member names must match the inventory model's DeviceColor, which
/// is mapped by name.
/// </summary>
public enum DeviceModeColor : short
{
    Unknown = 0,
    Monochrome = 1,
    Color = 2,
}

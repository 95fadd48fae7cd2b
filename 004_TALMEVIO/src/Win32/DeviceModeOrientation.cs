namespace TALMEVIO.Win32;

/// <summary>
/// DEVMODE.dmOrientation (DMORIENT_*). Member names must match the inventory model's
/// DeviceOrientation, which is mapped by name.
/// </summary>
public enum DeviceModeOrientation : short
{
    Unknown = 0,
    Portrait = 1,
    Landscape = 2,
}

namespace TALMEVIO.Win32;

/// <summary>
/// DEVMODE.dmDuplex (DMDUP_*). Member names must match the inventory model's DeviceDuplex, which
/// is mapped by name.
/// </summary>
public enum DeviceModeDuplex : short
{
    Unknown = 0,
    Simplex = 1,
    Vertical = 2,
    Horizontal = 3,
}

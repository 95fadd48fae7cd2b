namespace TALMEVIO.Win32;

/// <summary>
/// DEVMODE.dmCollate (DMCOLLATE_*).
/// </summary>
public enum DeviceModeCollate : short
{
    False = 0,
    True = 1,
}

namespace TALMEVIO.Win32.Print;

/// <summary>
/// Turns one DRIVER_INFO_n struct into a <see cref="DriverInfo"/>. The level, the struct layout
/// read by Create and the stride from GetStructSize must belong together.
/// </summary>
internal interface IDriverInfoBuilder
{
    DriverInfo Create(IntPtr ptr_);
    uint GetDriverInfoLevel();
    int GetStructSize();
}

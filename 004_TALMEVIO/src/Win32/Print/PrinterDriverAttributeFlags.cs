namespace TALMEVIO.Win32.Print;

/// <summary>
/// The PRINTER_DRIVER_* bits of DRIVER_INFO_8.dwPrinterDriverAttributes.
/// </summary>
[Flags]
public enum PrinterDriverAttributeFlags : uint
{
    None = 0,
    PackageAware = 0x00000001,
    Xps = 0x00000002,
    SandboxEnabled = 0x00000004,
    Class = 0x00000008,
    Derived = 0x00000010,
    NotShareable = 0x00000020,
    CategoryFax = 0x00000040,
    CategoryFile = 0x00000080,
    CategoryVirtual = 0x00000100,
    CategoryService = 0x00000200,
    SoftResetRequired = 0x00000400,
    SandboxDisabled = 0x00000800,
    Category3D = 0x00001000,
    CategoryCloud = 0x00002000,
}

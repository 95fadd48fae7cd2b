namespace TALMEVIO.Win32.Print;

/// <summary>
/// Info levels of the spooler's driver and job structures.
/// </summary>
public static class WinSpoolConstants
{
    public const uint DRIVER_INFO_1 = 1;
    public const uint DRIVER_INFO_2 = 2;
    public const uint DRIVER_INFO_6 = 6;
    public const uint DRIVER_INFO_8 = 8;

    public const uint JOB_INFO_1 = 1;
    public const uint JOB_INFO_2 = 2;
}

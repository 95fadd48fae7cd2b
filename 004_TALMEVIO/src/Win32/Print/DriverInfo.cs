/*
 * Lists the printer drivers known to the spooler and turns each native record into a DriverInfo.
 * Each builder gives an info level, the native struct size and a Create method that reads one
 * struct at a pointer. GetDrivers asks EnumPrinterDrivers for the buffer size, allocates an
 * unmanaged buffer of that size and calls it again to fill it. It then walks the buffer in
 * struct-size steps for the returned count. Higher levels fill more properties, and properties a
 * level does not supply keep their defaults: empty strings, null or empty lists.
 */
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// Mutable holder for driver properties at any info level. The list properties have private
/// setters, so the builders fill them through AddRange on the lists created here.
/// </summary>
public class DriverInfo 
{
    /// <summary>
    /// Only the level 8 builder sets this, so it stays 0 at the other levels.
    /// </summary>
    public uint Version { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Environment { get; set; } = string.Empty;
    public string DriverPath { get; set; } = string.Empty;
    public string DataFile { get; set; } = string.Empty;
    public string ConfigFile { get; set; } = string.Empty;
    public List<string> DependentFiles { get; private set; } = [];
    public string HelpFile { get; set; } = string.Empty;
    public string MonitorName { get; set; } = string.Empty;
    public string DefaultDataType { get; set; } = string.Empty;
    /// <summary>
    /// Null at levels 1 and 2, because only the level 6 and 8 builders set it.
    /// </summary>
    public DateTime? DriverDate { get; set; }

    /// <summary>
    /// Built from four 16-bit parts of a packed native value. Null below level 6.
    /// </summary>
    public Version? DriverVersion { get; set; }

    public List<string> PreviousNames { get; private set; } = [];

    public string Manufacturer { get; set; } = string.Empty;

    public string OEMUrl { get; set; } = string.Empty;

    public string HardwareID { get; set; } = string.Empty;

    public string Provider { get; set; } = string.Empty;

    public string PrintProcessor { get; set; } = string.Empty;

    public string VendorSetup { get; set; } = string.Empty;

    public List<string> ColorProfiles { get; private set; } = [];

    public string InfFile { get; set; } = string.Empty;

    /// <summary>
    /// Only the level 8 builder sets this.
    /// </summary>
    public PrinterDriverAttributeFlags Attributes { get; set; }

    public DateTime? MinInboxDriverVerDate { get; set; }

    public Version? MinInboxDriverVersion { get; set; }

    public List<string> CoreDependencies { get; private set; } = [];

    /// <summary>
    /// Falls back to "Unknown Driver" when Name is null or empty, so the result is never empty.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(Name))
        {
            return Name;
        }
        return "Unknown Driver";
    }

    /// <summary>
    /// Uses the level 1 builder because only Name is read, and level 1 is the smallest record that
    /// carries it.
    /// </summary>
    public static List<string> GetDriverNames(string? server_ = null, string environment_ = "all")
    {
        return [.. GetDrivers(new DriverInfo1Builder(), server_, environment_).Select(d => d.Name)];
    }

    /// <summary>
    /// Maps the level onto its builder. Any level other than 1, 2, 6 or 8 throws ArgumentException
    /// before the spooler is called.
    /// </summary>
    public static List<DriverInfo> GetDrivers(string? server_ = null, string environment_ = "all", uint level_ = WinSpoolConstants.DRIVER_INFO_2)
    {
        return level_ switch
        {
            WinSpoolConstants.DRIVER_INFO_1 => GetDrivers(new DriverInfo1Builder(), server_, environment_),
            WinSpoolConstants.DRIVER_INFO_2 => GetDrivers(new DriverInfo2Builder(), server_, environment_),
            WinSpoolConstants.DRIVER_INFO_6 => GetDrivers(new DriverInfo6Builder(), server_, environment_),
            WinSpoolConstants.DRIVER_INFO_8 => GetDrivers(new DriverInfo8Builder(), server_, environment_),
            _ => throw new ArgumentException($"Driver info level {level_} is not supported."),
        };
    }

    /// <summary>
    /// Same result as GetDrivers with level 8, the level that fills the most properties.
    /// </summary>
    public static List<DriverInfo> GetDetailedDrivers(string? server_ = null, string environment_ = "all")
    {
        return GetDrivers(new DriverInfo8Builder(), server_, environment_);
    }

    /// <summary>
    /// Two-call pattern: size, allocate, fill, then build one DriverInfo per record. It returns an
    /// empty list when the spooler reports zero bytes needed.
    /// </summary>
    private static List<DriverInfo> GetDrivers(IDriverInfoBuilder builder_, string? server_ = null, string environment_ = "all")
    {
        var return_value = new List<DriverInfo>();
        // The first call passes no buffer and a size of 0. On the expected failure it still
        // reports the required size in bytes_needed.
        if (!UnsafeNativeMethods.EnumPrinterDrivers(server_, environment_, builder_.GetDriverInfoLevel(), IntPtr.Zero, 0, out var bytes_needed, out var count)
            && Marshal.GetLastWin32Error() != WinErrors.ERROR_INSUFFICIENT_BUFFER)
        {
            // The sizing call is expected to fail with an insufficient
            // buffer error, so don't throw in that case.
            //
            // Any other error indicates a problem with the call or with
            // the info level passed in, so throw.
            throw new Win32PrintException("Could not determine buffer size needed for driver info");

        }

        // Nothing to enumerate, so return the empty list immediately.
        if (bytes_needed == 0)
        {
            return return_value;
        }

        // Starts at zero so the finally block frees the buffer only if AllocHGlobal returned one.
        var driver_info_ptr = IntPtr.Zero;
        try
        {
            driver_info_ptr = Marshal.AllocHGlobal((int)bytes_needed);
            // The second call overwrites bytes_needed and count, and the loop below uses the count
            // from this call.
            if (!UnsafeNativeMethods.EnumPrinterDrivers(server_, environment_, builder_.GetDriverInfoLevel(), driver_info_ptr, bytes_needed, out bytes_needed, out count))
            {
                throw new Win32PrintException("Could not retrieve driver information");
            }

            // The records lie back to back as an array of the level's struct. For example, with a
            // struct size of 24 and a count of 3, records are read at base, base+24 and base+48.
            var struct_size = builder_.GetStructSize();
            // The address is stepped as a 64-bit integer so it is not cut short on 64-bit
            // processes.
            var ptr_value = driver_info_ptr.ToInt64();
            for (var i = 0; i < count; i++)
            {
                return_value.Add(builder_.Create(new IntPtr(ptr_value)));
                ptr_value += struct_size;
            }
        }
        finally
        {
            // All records are built before this point, so each DriverInfo is complete before the
            // buffer is released.
            if (driver_info_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(driver_info_ptr);
            }
        }

        return return_value;

    }
}
/// <summary>
/// Level 1 carries only the driver name, so every other property keeps its default.
/// </summary>
internal sealed class DriverInfo1Builder : IDriverInfoBuilder
{
    public DriverInfo Create(IntPtr ptr_)
    {
        var driver_info1 = (DriverInfo1)Marshal.PtrToStructure(ptr_, typeof(DriverInfo1))!;
        var return_value = new DriverInfo { Name = driver_info1.pName };
        return return_value;
    }
    public uint GetDriverInfoLevel()
    {
        return WinSpoolConstants.DRIVER_INFO_1;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(DriverInfo1));
    }
}
/// <summary>
/// Level 2 adds the environment and the driver, data and config file paths to the name.
/// </summary>
internal sealed class DriverInfo2Builder : IDriverInfoBuilder
{
    public DriverInfo Create(IntPtr ptr_)
    {
        var driver_info2 = (DriverInfo2)Marshal.PtrToStructure(ptr_, typeof(DriverInfo2))!;
        var return_value = new DriverInfo
        {
            Name = driver_info2.pName,
            Environment = driver_info2.pEnvironment,
            DriverPath = driver_info2.pDriverPath,
            DataFile = driver_info2.pDataFile,
            ConfigFile = driver_info2.pConfigFile
        };
        return return_value;
    }
    public uint GetDriverInfoLevel()
    {
        return WinSpoolConstants.DRIVER_INFO_2;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(DriverInfo2));
    }
}
/// <summary>
/// Level 6 adds help, monitor, data type, date, version and vendor details, plus two multi-string
/// lists.
/// </summary>
internal sealed class DriverInfo6Builder : IDriverInfoBuilder
{
    public DriverInfo Create(IntPtr ptr_)
    {
        var driver_info6 = (DriverInfo6)Marshal.PtrToStructure(ptr_, typeof(DriverInfo6))!;
        // dwlDriverVersion packs major, minor, build and revision as 16-bit parts, from high to
        // low. For example, 0x000A00004A610001 gives 10.0.19041.1. Each part is masked to 0xffff,
        // so the checked int casts never overflow.
        var return_value = new DriverInfo
        {
            Name = driver_info6.pName,
            Environment = driver_info6.pEnvironment,
            DriverPath = driver_info6.pDriverPath,
            DataFile = driver_info6.pDataFile,
            ConfigFile = driver_info6.pConfigFile,
            HelpFile = driver_info6.pHelpFile,
            MonitorName = driver_info6.pMonitorName,
            DefaultDataType = driver_info6.pDefaultDataType,
            DriverDate = driver_info6.ftDriverDate.GetDateTime(),
            DriverVersion = new Version
                (
                checked((int)((driver_info6.dwlDriverVersion >> 48) & 0xffff)),
                checked((int)((driver_info6.dwlDriverVersion >> 32) & 0xffff)),
                checked((int)((driver_info6.dwlDriverVersion >> 16) & 0xffff)),
                checked((int)(driver_info6.dwlDriverVersion & 0xffff))
                ),
            Manufacturer = driver_info6.pszMfgName,
            OEMUrl = driver_info6.pszOEMUrl,
            HardwareID = driver_info6.pszHardwareID,
            Provider = driver_info6.pszProvider,
        };
        // These native fields hold a series of strings ended by an extra null. They are split with
        // CharSet.Auto and appended to the initially empty lists.
        return_value.DependentFiles.AddRange(driver_info6.pDependentFiles.UnpackDoubleNullStringList(CharSet.Auto));
        return_value.PreviousNames.AddRange(driver_info6.pszzPreviousNames.UnpackDoubleNullStringList(CharSet.Auto));
        return return_value;
    }
    public uint GetDriverInfoLevel()
    {
        return WinSpoolConstants.DRIVER_INFO_6;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(DriverInfo6));
    }
}
/// <summary>
/// Level 8 fills everything level 6 does. It adds cVersion, print processor, vendor setup, INF
/// path, attributes, the minimum inbox driver date and version, colour profiles and core
/// dependencies.
/// </summary>
internal sealed class DriverInfo8Builder : IDriverInfoBuilder
{
    public DriverInfo Create(IntPtr ptr_)
    {
        // Every property below is read from this struct's fields, at the address in ptr_.
        var driver_info8 = (DriverInfo8)Marshal.PtrToStructure(ptr_, typeof(DriverInfo8))!;
        var return_value = new DriverInfo
        {
            Version = driver_info8.cVersion,
            Name = driver_info8.pName,
            Environment = driver_info8.pEnvironment,
            DriverPath = driver_info8.pDriverPath,
            DataFile = driver_info8.pDataFile,
            ConfigFile = driver_info8.pConfigFile,
            HelpFile = driver_info8.pHelpFile,
            MonitorName = driver_info8.pMonitorName,
            DefaultDataType = driver_info8.pDefaultDataType,
            DriverDate = driver_info8.ftDriverDate.GetDateTime(),
            DriverVersion = new Version
                (
                checked((int)((driver_info8.dwlDriverVersion >> 48) & 0xffff)),
                checked((int)((driver_info8.dwlDriverVersion >> 32) & 0xffff)),
                checked((int)((driver_info8.dwlDriverVersion >> 16) & 0xffff)),
                checked((int)(driver_info8.dwlDriverVersion & 0xffff))
                ),
            Manufacturer = driver_info8.pszMfgName,
            OEMUrl = driver_info8.pszOEMUrl,
            HardwareID = driver_info8.pszHardwareID,
            Provider = driver_info8.pszProvider,
            PrintProcessor = driver_info8.pszPrintProcessor,
            VendorSetup = driver_info8.pszVendorSetup,
            InfFile = driver_info8.pszInfPath,
            Attributes = driver_info8.dwPrinterDriverAttributes,
            MinInboxDriverVerDate = driver_info8.ftMinInboxDriverVerDate.GetDateTime(),
            MinInboxDriverVersion = new Version
            (
            checked((int)((driver_info8.dwlMinInboxDriverVersion >> 48) & 0xffff)),
            checked((int)((driver_info8.dwlMinInboxDriverVersion >> 32) & 0xffff)),
            checked((int)((driver_info8.dwlMinInboxDriverVersion >> 16) & 0xffff)),
            checked((int)(driver_info8.dwlMinInboxDriverVersion & 0xffff))
            ),
        };
        // The same double-null unpacking as level 6, applied to four multi-string fields,
        // including the two lists only level 8 supplies.
        return_value.DependentFiles.AddRange(driver_info8.pDependentFiles.UnpackDoubleNullStringList(CharSet.Auto));
        return_value.PreviousNames.AddRange(driver_info8.pszzPreviousNames.UnpackDoubleNullStringList(CharSet.Auto));
        return_value.ColorProfiles.AddRange(driver_info8.pszzColorProfiles.UnpackDoubleNullStringList(CharSet.Auto));
        return_value.CoreDependencies.AddRange(driver_info8.pszzCoreDriverDependencies.UnpackDoubleNullStringList(CharSet.Auto));
        return return_value;
    }
    /// <summary>
    /// The level number passed to both EnumPrinterDrivers calls. It must match the struct that
    /// Create reads, or the records would be misread.
    /// </summary>
    public uint GetDriverInfoLevel()
    {
        return WinSpoolConstants.DRIVER_INFO_8;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(DriverInfo8));
    }
}

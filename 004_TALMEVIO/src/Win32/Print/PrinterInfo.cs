using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// A printer as the spooler describes it. Which properties are filled depends on the info level it
/// was read at; the others stay null or zero.
/// </summary>
public class PrinterInfo
{
    public string? Name { get; set; }
    public string? Server { get; set; }
    public string? ShareName { get; set; }
    /// <summary>
    /// A pooled printer lists its ports separated by commas, for example "LPT1:,LPT2:".
    /// </summary>
    public string? PortName { get; set; }
    public string? DriverName { get; set; }
    public string? Comment { get; set; }
    public string? Location { get; set; }
    public DeviceMode? DeviceMode { get; set; }
    public string? SeparatorFile { get; set; }
    public string? PrintProcessor { get; set; }
    public string? DataType { get; set; }
    public string? Parameters { get; set; }
    /// <summary>
    /// The self-relative security descriptor, or null when none was read.
    /// </summary>
    public byte[]? SecurityDescriptor { get; set; }
    public PrinterAttributes Attributes { get; set; }
    public uint Priority { get; set; }
    public uint DefaultPriority { get; set; }
    /// <summary>
    /// Minutes after midnight UTC from which the printer prints; 0 if not set.
    /// </summary>
    public uint StartTime { get; set; }
    public uint UntilTime { get; set; }
    public PrinterStatus Status { get; set; }
    public uint cJobs { get; set; }
    public uint AveragePPM { get; set; }

    public bool HasMultiplePorts => PortName != null && PortName.Contains(',');

    /// <summary>
    /// The ports of the printer one by one; a printer with a single port gives a one-entry list.
    /// </summary>
    public List<string> MultiplePorts => PortName?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList() ?? [];

    /// <summary>
    /// Capabilities of the printer's driver, queried with its default settings on the first port.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public DeviceCapabilities GetDeviceCapabilities()
    {
        return new DeviceCapabilities(Name!, HasMultiplePorts ? MultiplePorts.First() : PortName);
    }

    /// <summary>
    /// Enumerates printers at info level 2, 4 (the default) or 5.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static List<PrinterInfo> GetPrinters(PrinterEnumFlags flags, string? server, uint level = 4, bool includeDevMode = false)
    {
        return level switch
        {
            2 => EnumPrinters(new PrinterInfo2Builder(includeDevMode), flags, server),
            4 => EnumPrinters(new PrinterInfo4Builder(), flags, server),
            5 => EnumPrinters(new PrinterInfo5Builder(), flags, server),
            _ => throw new ArgumentException($"Printer info level {level} is not supported for enumeration."),
        };
    }

    /// <summary>
    /// Name, server and attributes of each printer (level 4), the fastest enumeration.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static List<PrinterInfo> GetBasicPrinters(PrinterEnumFlags flags, string? server)
    {
        return EnumPrinters(new PrinterInfo4Builder(), flags, server);
    }

    /// <summary>
    /// Everything the spooler knows about each printer (level 2). Opening every printer's driver
    /// for this can take a long time on a server with many queues.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static List<PrinterInfo> GetDetailedPrinters(PrinterEnumFlags flags, string? server, bool includeDevMode = false)
    {
        return EnumPrinters(new PrinterInfo2Builder(includeDevMode), flags, server);
    }

    /// <summary>
    /// Name, ports and attributes of each printer (level 5).
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static List<PrinterInfo> GetPrintersWithPorts(PrinterEnumFlags flags, string? server)
    {
        return EnumPrinters(new PrinterInfo5Builder(), flags, server);
    }

    /// <summary>
    /// Same two-call pattern as the driver and job enumerations: size the buffer, fill it, then walk
    /// the fixed-size structs at its start. Every PrinterInfo copies its strings before the buffer
    /// is freed.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static List<PrinterInfo> EnumPrinters(IPrinterInfoBuilder builder_, PrinterEnumFlags flags_, string? server_)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        var result = new List<PrinterInfo>();
        var level = builder_.GetPrinterInfoLevel();

        if (!UnsafeNativeMethods.EnumPrinters(flags_, server_, level, IntPtr.Zero, 0, out uint bytesNeeded, out uint count)
            && Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
        {
            throw new Win32PrintException("Could not determine buffer size needed for printer enumeration");
        }

        // No printers match the flags.
        if (bytesNeeded == 0)
            return result;

        var buffer = IntPtr.Zero;
        try
        {
            buffer = Marshal.AllocHGlobal((int)bytesNeeded);
            if (!UnsafeNativeMethods.EnumPrinters(flags_, server_, level, buffer, bytesNeeded, out bytesNeeded, out count))
                throw new Win32PrintException("Could not enumerate printers");

            var structSize = builder_.GetStructSize();
            var offset = buffer.ToInt64();
            for (var i = 0; i < count; i++)
            {
                result.Add(builder_.Create(new IntPtr(offset)));
                offset += structSize;
            }
        }
        finally
        {
            if (buffer != IntPtr.Zero)
                Marshal.FreeHGlobal(buffer);
        }

        return result;
    }

    /// <summary>
    /// Copies a self-relative security descriptor out of a spooler buffer, or gives null.
    /// </summary>
    internal static byte[]? CopySecurityDescriptor(IntPtr pSecurityDescriptor_)
    {
        var descriptor = pSecurityDescriptor_.ToRawSecurityDescriptor();
        if (descriptor == null)
            return null;

        var bytes = new byte[descriptor.BinaryLength];
        descriptor.GetBinaryForm(bytes, 0);
        return bytes;
    }
}
[SupportedOSPlatform("windows")]
internal sealed class PrinterInfo2Builder(bool includeDevMode_ = false) : IPrinterInfoBuilder
{
    /// <summary>
    /// The DEVMODE is copied only on request; otherwise DeviceMode stays null.
    /// </summary>
    public bool IncludeDevMode { get; set; } = includeDevMode_;
    public PrinterInfo Create(IntPtr ptr_)
    {
        var info2 = Marshal.PtrToStructure<PrinterInfo2>(ptr_);
        return new PrinterInfo
        {
            Server = info2.pServerName,
            Name = info2.pPrinterName,
            ShareName = info2.pShareName,
            PortName = info2.pPortName,
            DriverName = info2.pDriverName,
            Comment = info2.pComment,
            Location = info2.pLocation,
            DeviceMode = IncludeDevMode && info2.pDevMode != IntPtr.Zero ? new DeviceMode(info2.pDevMode) : null,
            SeparatorFile = info2.pSepFile,
            PrintProcessor = info2.pPrintProcessor,
            DataType = info2.pDatatype,
            Parameters = info2.pParameters,
            SecurityDescriptor = PrinterInfo.CopySecurityDescriptor(info2.pSecurityDescriptor),
            Attributes = info2.Attributes,
            Priority = info2.Priority,
            DefaultPriority = info2.DefaultPriority,
            StartTime = info2.StartTime,
            UntilTime = info2.UntilTime,
            Status = info2.Status,
            cJobs = info2.cJobs,
            AveragePPM = info2.AveragePPM
        };
    }
    public uint GetPrinterInfoLevel()
    {
        return 2;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf<PrinterInfo2>();
    }
}
[SupportedOSPlatform("windows")]
internal sealed class PrinterInfo3Builder : IPrinterInfoBuilder
{
    public PrinterInfo Create(IntPtr ptr_)
    {
        var info3 = Marshal.PtrToStructure<PrinterInfo3>(ptr_);
        return new PrinterInfo { SecurityDescriptor = PrinterInfo.CopySecurityDescriptor(info3.pSecurityDescriptor) };
    }
    public uint GetPrinterInfoLevel()
    {
        return 3;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf<PrinterInfo3>();
    }
}
internal sealed class PrinterInfo4Builder : IPrinterInfoBuilder
{
    public PrinterInfo Create(IntPtr ptr_)
    {
        var info4 = Marshal.PtrToStructure<PrinterInfo4>(ptr_);
        return new PrinterInfo
        {
            Name = info4.pPrinterName,
            Server = info4.pServerName,
            Attributes = info4.Attributes
        };
    }
    public uint GetPrinterInfoLevel()
    {
        return 4;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf<PrinterInfo4>();
    }
}
internal sealed class PrinterInfo5Builder : IPrinterInfoBuilder
{
    public PrinterInfo Create(IntPtr ptr_)
    {
        var info5 = Marshal.PtrToStructure<PrinterInfo5>(ptr_);
        return new PrinterInfo
        {
            Name = info5.pPrinterName,
            PortName = info5.pPortName,
            Attributes = info5.Attributes
        };
    }
    public uint GetPrinterInfoLevel()
    {
        return 5;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf<PrinterInfo5>();
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// Provide API for get printer ports info
/// </summary>
public class PortInfo
{
    /// <summary>
    /// MonitorName and MonitorDescription stay null with this constructor.
    /// </summary>
    public PortInfo(string name_)
    {
        this.Name = name_;
    }

    public PortInfo(string name_, string monitor_, string desc_)
    {
        this.Name = name_;
        this.MonitorName = monitor_;
        this.MonitorDescription = desc_;
    }

    /// <summary>
    /// Get enumeration of printer ports information available in given server
    /// </summary>
    /// <param name="server_">Server name or null for local machine</param>
    /// <returns>Enumeration of system printer ports</returns>
    public static IEnumerable<PortInfo> GetPorts(string? server_ = null)
    {
        List<PortInfo> result = [];

        var buffer = IntPtr.Zero;

        try
        {
            var neededBufferSize = 0U;
            var portsNum = 0U;

            // get needed size
            var succeed = UnsafeNativeMethods.EnumPorts(server_, 2, IntPtr.Zero, 0, out neededBufferSize,
                out portsNum);

            // The sizing call passes no buffer, so its own result is ignored; a zero size means
            // the size could not be learned.
            if (neededBufferSize == 0U)
                throw new Win32PrintException("Could not determine buffer size needed for port information");

            // The port array and the strings it points to share this buffer; finally frees it on
            // every exit, exceptions included.
            buffer = Marshal.AllocHGlobal((int)neededBufferSize);

            // request port info
            succeed = UnsafeNativeMethods.EnumPorts(server_, 2, buffer, neededBufferSize,
                out neededBufferSize, out portsNum);
            // A failed second call yields an empty list, not an exception.
            if (succeed)
            {
                // Entries lie back to back, so each step advances by one struct size; long
                // arithmetic keeps 64-bit addresses whole.
                var ptr = (long)buffer;
                var infoSize = Marshal.SizeOf(typeof(PortInfo2));

                for (var i = 0; i < portsNum; i++)
                {
                    var p = (PortInfo2)Marshal.PtrToStructure(new IntPtr(ptr), typeof(PortInfo2))!;
                    result.Add(new PortInfo(p.pPortName, p.pMonitorName, p.pDescription));
                    ptr += infoSize;
                }
            }

            return result;
        }
        finally
        {
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
        }
    }

    /// <summary>
    /// Get dictionary of printer server's ports information
    /// </summary>
    public static IDictionary<string, PortInfo> GetPortsAsDictionary(string server = null)
    {
        // Port names compare case-insensitively; when names repeat, the first reported port wins.
        return GetPorts(server).GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Get enumeration of printer ports names available in given server
    /// </summary>
    /// <param name="server_">Server name or null for local machine</param>
    /// <returns>Enumeration of system printer ports</returns>
    public static IEnumerable<string> GetPortNames(string? server_ = null)
    {
        List<string> result = [];

        var buffer = IntPtr.Zero;

        try
        {
            var neededBufferSize = 0U;
            var portsNum = 0U;

            // get needed size
            var succeed = UnsafeNativeMethods.EnumPorts(server_, 1, IntPtr.Zero, 0, out neededBufferSize,
                out portsNum);

            // Level 1 reports port names only, so the sizing needs its own call.
            if (neededBufferSize == 0U)
                throw new Win32PrintException("Could not determine buffer size needed for port information");


            buffer = Marshal.AllocHGlobal((int)neededBufferSize);

            succeed = UnsafeNativeMethods.EnumPorts(server_, 1, buffer, neededBufferSize,
                out neededBufferSize, out portsNum);

            // A failed second call yields an empty list, not an exception.
            if (succeed)
            {
                var ptr = (long)buffer;
                var infoSize = Marshal.SizeOf(typeof(PortInfo1));

                for (var i = 0; i < portsNum; i++)
                {
                    var p = (PortInfo1)Marshal.PtrToStructure(new IntPtr(ptr), typeof(PortInfo1))!;
                    result.Add(p.Name);
                    ptr += infoSize;
                }
            }

            return result;
        }
        finally
        {
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
        }
    }


    /// <summary>
    /// Port unique name
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Monitor name of this port
    /// </summary>
    public string MonitorName { get; private set; }

    /// <summary>
    /// Monitor description
    /// </summary>
    public string MonitorDescription { get; private set; }
}

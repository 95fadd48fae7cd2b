using System.ComponentModel.DataAnnotations;

using System;
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// A class that describes the client's Windows operating system, used to select the correct driver download.
    /// </summary>
    public class WindowsPlatformInfo
    {
        /// <summary>
        /// These are assigned in the static constructor rather than in initializers so the native
        /// lookup can overwrite the fallbacks.
        /// </summary>
        public static readonly string DefaultPlatform;

        public static readonly int DefaultOsMajorVersion;
        public static readonly int DefaultOsMinorVersion;
        public static readonly int DefaultOsProductType;
        public static readonly int DefaultOsProductSuite;

        public static readonly string DefaultUser = null;
        /// <summary>
        /// The gateway machine's own name, read once per process; it is never the client's host
        /// unless Host is set.
        /// </summary>
        public static readonly string DefaultHost = Environment.MachineName;

        static WindowsPlatformInfo()
        {
            // Any 64-bit operating system yields "amd64", whatever its processor architecture.
            DefaultPlatform = Environment.Is64BitOperatingSystem ? "amd64" : "x86";
            // Fallback values, kept on non-Windows hosts or when the native lookup throws.
            DefaultOsMajorVersion = 6;
            DefaultOsMinorVersion = 2;
            DefaultOsProductType = 1;   // Workstation; VER_NT_WORKSTATION
            DefaultOsProductSuite = 0x100;  // VER_SUITE_SINGLEUSERTS

            // GetVersionEx lives in kernel32.dll, so the call is only tried on Windows.
            if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                return;
            }

            // The call happens before any assignment, so either all four values are replaced or
            // none are.
            try
            {
                var osVersionInfo = UnsafeNativeMethods.GetVersionInfo();
                DefaultOsMajorVersion = osVersionInfo.dwMajorVersion;
                DefaultOsMinorVersion = osVersionInfo.dwMinorVersion;
                // The casts take each enum's underlying value, giving 0-255 for product type and
                // 0-65535 for the suite mask.
                DefaultOsProductType = (byte)osVersionInfo.wProductType;
                DefaultOsProductSuite = (ushort)osVersionInfo.wSuiteMask;
            }
            catch (Exception)
            {
                // Keep the defaults if the version information cannot be read
            }
        }

        /// <summary>
        /// Gets or sets the platform for the windows system
        /// </summary>
        public string Platform { get; set; } = DefaultPlatform;

        /// <summary>
        /// Gets or sets the OS major version for the windows system
        /// </summary>
        public int OsMajorVersion { get; set; } = DefaultOsMajorVersion;

        /// <summary>
        /// Gets or sets the OS minor version for the windows system
        /// </summary>
        public int OsMinorVersion { get; set; } = DefaultOsMinorVersion;

        /// <summary>
        /// Gets or sets the OS product type
        /// </summary>
        public int OsProductType { get; set; } = DefaultOsProductType;

        /// <summary>
        /// Gets or sets the OS product suite
        /// </summary>
        public int OsProductSuite { get; set; } = DefaultOsProductSuite;

        /// <summary>
        /// Gets or sets the user
        /// </summary>
        public string User { get; set; } = DefaultUser;

        /// <summary>
        /// Gets or sets the host computer
        /// </summary>
        public string Host { get; set; } = DefaultHost;

        /// <summary>
        /// Converts the object to an IEnumerable of type key value pair
        /// </summary>
        /// <returns>An iterator over the object's keys and values</returns>
        public virtual IEnumerable<KeyValuePair<string, string>> ToQueryParams()
        {
            if (!string.IsNullOrEmpty(Platform))
            {
                yield return new KeyValuePair<string, string>("Platform", Platform);
            }

            // Version and product fields are always emitted, even when 0, while Platform, User and
            // Host are dropped when null or empty.
            yield return new KeyValuePair<string, string>("OsMajorVersion", OsMajorVersion.ToString());
            yield return new KeyValuePair<string, string>("OsMinorVersion", OsMinorVersion.ToString());
            yield return new KeyValuePair<string, string>("OsProductType", OsProductType.ToString());
            yield return new KeyValuePair<string, string>("OsProductSuite", OsProductSuite.ToString());

            if (!string.IsNullOrEmpty(User))
            {
                yield return new KeyValuePair<string, string>("User", User);
            }

            if (!string.IsNullOrEmpty(Host))
            {
                yield return new KeyValuePair<string, string>("Host", Host);
            }
        }

        /// <summary>
        /// Flags, so values combine; for example Enterprise | Terminal is 0x12.
        /// </summary>
        [Flags]
        public enum OsProductSuites : ushort
        {
            None = 0,
            SmallBusiness = 0x00000001,
            Enterprise = 0x00000002,
            Terminal = 0x00000010,
            DataCenter = 0x00000080,
            SingleUserTerminalServer = 0x00000100,
            Personal = 0x00000200,
            Blade = 0x00000400,
            All = 0x0000ffff
        }

        public enum OsProductTypes : byte
        {
            Unknown = 0,
            Workstation = 0x00000001,
            DomainController = 0x00000002,
            Server = 0x00000003
        }

        private static class UnsafeNativeMethods
        {
            [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
            private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

            internal static OSVERSIONINFOEX GetVersionInfo()
            {
                var osVersionInfo = default(OSVERSIONINFOEX);
                // The size must be set before the call, because the native function uses it to
                // identify which structure layout it was given.
                osVersionInfo.dwOSVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(osVersionInfo);
                GetVersionEx(ref osVersionInfo);
                return osVersionInfo;
            }
        }

        /// <summary>
        /// Field order, types and the 128-character inline string must match the native structure,
        /// since reordering or resizing a field corrupts marshalling.
        /// </summary>
        public struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public OsProductSuites wSuiteMask;
            public OsProductTypes wProductType;
            public byte wReserved;
        }
    }
}

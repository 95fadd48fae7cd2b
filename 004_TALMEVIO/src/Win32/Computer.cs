using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Text;

namespace TALMEVIO.Win32
{
    /// <summary>
    /// Reads names and domain membership of the local computer only. No remote machine can be given
    /// to these calls.
    /// </summary>
    public static class Computer
    {
        /// <summary>Gets the local computer NetBIOS (15 character) name without information about its position in the domain namespace hierarchy.</summary>
        /// <returns>The local computer NetBIOS name.</returns>
        public static string GetComputerName()
        {
            // 256 characters is well above the 15-character NetBIOS limit, so the first call
            // normally fits. strBuildCap is passed by reference and receives the length written.
            var buffer = new StringBuilder(256);
            var strBuildCap = buffer.Capacity;
            string name = null;
            // Either succeeds or does not
            if (UnsafeNativeMethods.GetComputerName(buffer, ref strBuildCap)) { name = buffer.ToString().Trim(); }

            // Null when the native call fails. Callers must check for null rather than expect an
            // exception.
            return name;
        }

        /// <summary>
        /// Enumeration for possible computer name format types.
        /// </summary>
        public enum ComputerNameFormat
        {
            /// <summary>The NetBIOS name of the NetBIOS name of the local computer or the virtual server.</summary>
            ComputerNameNetBios = 0,
            /// <summary>The DNS host name of the local computer or the virtual server.</summary>
            ComputerNameDnsHostname = 1,
            /// <summary>The DNS domain name assigned to the local computer or the virtual server.</summary>
            ComputerNameDnsDomain = 2,
            /// <summary>
            /// The fully qualified DNS name that uniquely identifies the local computer or virtual server.
            /// (The fully qualified DNS name is a combination of ComputerNameDnsHostname and ComputerNameDnsDomain.)
            /// </summary>
            ComputerNameDnsFullyQualified = 3,
            /// <summary>The NetBIOS name of the local computer.</summary>
            ComputerNamePhysicalNetBios = 4,
            /// <summary>The DNS host name of the local computer.</summary>
            ComputerNamePhysicalDnsHostname = 5,
            /// <summary>The DNS domain name assigned to the local computer.</summary>
            ComputerNamePhysicalDnsDomain = 6,
            /// <summary>The fully qualified DNS name that uniquely identifies the computer.</summary>
            ComputerNamePhysicalDnsFullyQualified = 7,
            DnsFullyQualified = ComputerNameDnsFullyQualified,
        }

        /// <summary>
        /// Gets the computer name of the local machine in the specified format.
        /// </summary>
        /// <param name="format">The format of the desired computer name.</param>
        /// <returns>The computer name in the given format.</returns>
        public static string GetComputerNameEx(Computer.ComputerNameFormat format)
        {
            // Ignore requests on non-Windows systems.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) { return null; }

            // The first call passes a null buffer and size 0 only to learn the required size in
            // characters, including the terminator. The call's return value is ignored because
            // that probe is expected to fail.
            StringBuilder buffer = null;
            uint bufferSize = 0;
            UnsafeNativeMethods.GetComputerNameEx((int)format, buffer, ref bufferSize);
            // A zero size after the probe is treated as either an empty name or a real failure.
            // The last error decides which.
            if (bufferSize == 0)
            {   // Either not able to retrieve the host name or the hostname string is empty (which could happen in
                // containers or environments with no host configured). If the hostname is empty return an empty string.
                if (WindowsErrorCodeExtensions.WasLastError(WindowsErrorCode.Success)) { return string.Empty; }

                throw new WindowsException("Failed to determine bytes needed for computer name");
            }

            // Sized from the probe, so the second call fits unless the name changes between the
            // two calls. If it does, the call fails and throws.
            buffer = new StringBuilder((int)bufferSize);
            if (UnsafeNativeMethods.GetComputerNameEx((int)format, buffer, ref bufferSize)) { return buffer.ToString(); }

            throw new WindowsException("Failed to retrieve computer name");
        }

        /// <summary>
        /// Uses the same two-call sizing pattern as GetComputerNameEx: probe with no buffer, then
        /// allocate and read. A zero size with no error gives an empty string.
        /// </summary>
        public static string GetComputerObjectName(ExtendedNameFormat format)
        {
            // Unknown is rejected before any native call so the caller gets an ArgumentException
            // instead of a Win32 error.
            if (format == ExtendedNameFormat.Unknown) { throw new ArgumentException("Extended name format cannot be unknown."); }

            uint bufferSize = 0;
            StringBuilder lpNameBuffer = null;
            UnsafeNativeMethods.GetComputerObjectName(format, lpNameBuffer, ref bufferSize);
            if (bufferSize == 0)
            {
                if (WindowsErrorCodeExtensions.WasLastError(WindowsErrorCode.Success)) { return string.Empty; }         // No error occured, return string.Empty

                throw new WindowsException("Failed to retrieve bytes needed for computer name");
            }

            lpNameBuffer = new StringBuilder((int)bufferSize);
            if (UnsafeNativeMethods.GetComputerObjectName(format, lpNameBuffer, ref bufferSize)) { return lpNameBuffer.ToString(); }

            throw new WindowsException("Failed to retrieve computer name");
        }

        /// <summary>Gets joined workgroup or joined domain name.</summary>
        /// <param name="joinStatus">If the call is successful, this will output the local computer domain membership status.</param>
        /// <returns>If the call is successful and the computer is a member of the domain, returns the domain name. Otherwise null.</returns>
        public static string GetJoinedDomain(out NetJoinStatus joinStatus)
        {
            // Set first so joinStatus still has a defined value if the native call throws before
            // assigning it.
            joinStatus = NetJoinStatus.NetSetupUnknownStatus;
            var nativeBuffer = IntPtr.Zero;
            try
            {
                // A name is returned for both domain and workgroup membership. Any other status,
                // such as unjoined, gives null even when the call succeeds.
                if ((UnsafeNativeMethods.NetGetJoinInformation(null, out nativeBuffer, out joinStatus) == MiscConstants.NoError) &&
                     (nativeBuffer != IntPtr.Zero) &&
                     (joinStatus == NetJoinStatus.NetSetupDomainName || joinStatus == NetJoinStatus.NetSetupWorkgroupName))
                { return Marshal.PtrToStringAuto(nativeBuffer); }                                                                       // Return joined domain
            }
            finally                             // Clean-up buffer allocated by OS
            {
                // The buffer is allocated by the OS and must be released with NetApiBufferFree,
                // including on the successful return path.
                if (nativeBuffer != IntPtr.Zero) { UnsafeNativeMethods.NetApiBufferFree(nativeBuffer); }
            }

            return null;                        // Return null if no domain is found
        }
    }
}

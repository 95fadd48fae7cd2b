/*
 * Reads kernel identity strings on Linux by calling libc uname through source-generated interop.
 * GetUtsNameInfo passes a UtsNameInfo by ref, the custom marshaller hands native code a zeroed
 * buffer of six 65-byte fields, and after the call it converts four of them from UTF-8 into
 * managed strings.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;
using System.Security.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Runtime {
    public static partial class RuntimeInformationHelper {
        // Calls into: https://man7.org/linux/man-pages/man2/uname.2.html
        internal static partial class UnsafeNativeMethods
        {
            [SupportedOSPlatform("linux")]
            [LibraryImport("libc")]
            private static partial int uname(ref UtsNameInfo info);

            [SupportedOSPlatform("linux")]
            internal static UtsNameInfo? GetUtsNameInfo()
            {
                var utsNameInfo = new UtsNameInfo();
                _ = uname(ref utsNameInfo);
                return utsNameInfo;
            }
        }

        /// <summary>
        /// Registers this class as the marshaller for UtsNameInfo passed by ref from managed to
        /// unmanaged code, using the stateless ConvertToUnmanaged and ConvertToManaged pair.
        /// </summary>
        [CustomMarshaller(typeof(UtsNameInfo), MarshalMode.ManagedToUnmanagedRef, typeof(UtsInfoMarshaller))]
        internal static unsafe class UtsInfoMarshaller
        {
            /// <summary>
            /// Sequential layout mirrors struct utsname: six fixed 65-byte arrays back to back, 390
            /// bytes in total.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal unsafe struct UtsNameInfoUnmanaged
            {
                public fixed byte sysname[65];   /* Operating system name. */

                public fixed byte nodename[65];  /* Name within "some implementation-defined network". */

                public fixed byte release[65];   /* Operating system release. */

                public fixed byte version[65];   /* Operating system version. */

                public fixed byte machine[65];   /* Hardware identifier. */

                public fixed byte domainname[65];  /* NIS/YP domain name. */
            }

            /// <summary>
            /// Each field is read as a null-terminated UTF-8 string; nodename and domainname are
            /// not copied into the managed struct.
            /// </summary>
            public static UtsNameInfo ConvertToManaged(UtsNameInfoUnmanaged unmanaged)
            {
                return new UtsNameInfo()
                        {
                            SysName = Utf8StringMarshaller.ConvertToManaged(unmanaged.sysname),
                            Release = Utf8StringMarshaller.ConvertToManaged(unmanaged.release),
                            Version = Utf8StringMarshaller.ConvertToManaged(unmanaged.version),
                            Machine = Utf8StringMarshaller.ConvertToManaged(unmanaged.machine),
                            // Skipping domainname as it isn't used anywhere
                        };
            }

            /// <summary>
            /// Returns a zero-filled struct, so native code gets an empty buffer to fill and no
            /// managed field values are sent in.
            /// </summary>
            public static UtsNameInfoUnmanaged ConvertToUnmanaged(UtsNameInfo info)
            {
                return default;
            }
        }

        /// <summary>
        /// Makes every interop use of this struct go through UtsInfoMarshaller.
        /// </summary>
        [NativeMarshalling(typeof(UtsInfoMarshaller))]
        internal struct UtsNameInfo {
            public string SysName;
            public string Release;
            public string Version;
            public string Machine;
        };
    }
}

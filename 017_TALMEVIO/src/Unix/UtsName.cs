using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;

namespace TALMEVIO.Unix
{
    public static partial class UtsName
    {
        // Information about the system name and architecture

        // https://linux.die.net/man/2/uname
        // http://man7.org/linux/man-pages/man2/uname.2.html
        // http://pubs.opengroup.org/onlinepubs/9699919799/basedefs/sys_utsname.h.html
        [StructLayout(LayoutKind.Sequential)]
        [NativeMarshalling(typeof(UtsInfoMarshaller))]
        public unsafe struct UtsNameInfo
        {
            /// <summary>
            /// These are filled only from native output by the marshaller, not on input.
            /// </summary>
            public string SysName;           // Name of the implementation of the operating system.
            public string NodeName;          // Name of this node within the communications network to which this node is attached, if any.
            public string Release;           // Current release level of this implementation.
            public string Version;           // Current version level of this release.
            public string Machine;           // Name of the hardware type on which the system is running.
            public string DomainName;        // NIS or YP domain name.
        }

        [SupportedOSPlatform("linux")]
        [SupportedOSPlatform("osx")]
        public static UtsNameInfo? Get()
        {
            return GetUtsNameInfo();
        }

        [SupportedOSPlatform("linux")]
        [SupportedOSPlatform("osx")]
        private static UtsNameInfo? GetUtsNameInfo()
        {
            UtsNameInfo info = new UtsNameInfo();

            // A nonzero return from uname means failure, and null is returned.
            return UnsafeNativeMethods.uname(ref info) != 0 ? null : info;
        }

        internal static partial class UnsafeNativeMethods
        {
            [SupportedOSPlatform("linux")]
            [SupportedOSPlatform("osx")]
            [LibraryImport("libc")]
            internal static partial int uname(ref UtsNameInfo info);
        }

        [CustomMarshaller(typeof(UtsNameInfo), MarshalMode.ManagedToUnmanagedRef, typeof(UtsInfoMarshaller))]
        internal static unsafe class UtsInfoMarshaller
        {
            [StructLayout(LayoutKind.Sequential)]
            internal unsafe partial struct UtsNameInfoUnmanaged
            {
                /// <summary>
                /// 65 bytes matches glibc's utsname field size. The fields and their order must
                /// match the native struct exactly.
                /// </summary>
                public fixed byte sysname[65];
                public fixed byte nodename[65];
                public fixed byte release[65];
                public fixed byte version[65];
                public fixed byte machine[65];
                public fixed byte domainname[65];
            }

            public static UtsNameInfo ConvertToManaged(UtsNameInfoUnmanaged unmanaged) => new UtsNameInfo
            {
                SysName = Utf8StringMarshaller.ConvertToManaged(unmanaged.sysname),
                NodeName = Utf8StringMarshaller.ConvertToManaged(unmanaged.nodename),
                Release = Utf8StringMarshaller.ConvertToManaged(unmanaged.release),
                Version = Utf8StringMarshaller.ConvertToManaged(unmanaged.version),
                Machine = Utf8StringMarshaller.ConvertToManaged(unmanaged.machine),
                DomainName = Utf8StringMarshaller.ConvertToManaged(unmanaged.domainname)
            };

            /// <summary>
            /// The native call fills the struct, so default zeroed input is enough.
            /// </summary>
            public static UtsNameInfoUnmanaged ConvertToUnmanaged(UtsNameInfo info) => default; // Only the output of the native call is used.
        }
    }
}

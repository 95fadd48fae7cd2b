/*
 * Converts a domain name between its DNS and NetBIOS forms by asking DsGetDcName to locate a
 * domain controller for the name, with flags that state the input form and request the other form
 * in the reply.
 */
using TALMEVIO.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32
{
    public static class DirectoryServicesUtils
    {
        public static string GetDomainNetbiosNameFromDns(string dns) => GetDomainName(dns, DsGetDcNameFlags.IsDnsName | DsGetDcNameFlags.ReturnFlatName);
        public static string GetDomainDnsNameFromNetbios(string netbios) => GetDomainName(netbios, DsGetDcNameFlags.IsFlatName | DsGetDcNameFlags.ReturnDnsName);

        private static string GetDomainName(string domain, DsGetDcNameFlags flags)
        {
            var pInfo = SafeNetApiBufferHandle.InvalidHandle;
            try
            {
                var ret = UnsafeNativeMethods.DsGetDcName(null, domain, IntPtr.Zero, null, flags, out pInfo);
                if (ret != MiscConstants.NoError) { throw new WindowsException(ret, "Failed to get domain controller name"); }
                // The returned buffer is read as a DOMAIN_CONTROLLER_INFO, and the finally block
                // releases it whether or not the call or the read succeeded.
                var info = (DOMAIN_CONTROLLER_INFO)Marshal.PtrToStructure(pInfo.DangerousGetHandle(), typeof(DOMAIN_CONTROLLER_INFO));

                return info.DomainName;
            }
            finally { Utilities.CloseSafeHandleIfValid(pInfo); }
        }
    }
}

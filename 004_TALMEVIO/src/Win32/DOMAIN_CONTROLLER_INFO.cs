using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// DOMAIN_CONTROLLER_INFOW, returned by DsGetDcName.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DOMAIN_CONTROLLER_INFO
{
    public string DomainControllerName;
    public string DomainControllerAddress;
    public uint DomainControllerAddressType;
    public Guid DomainGuid;
    public string DomainName;
    public string DnsForestName;
    public uint Flags;
    public string DcSiteName;
    public string ClientSiteName;
}

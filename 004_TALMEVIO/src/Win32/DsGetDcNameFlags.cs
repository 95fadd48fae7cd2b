namespace TALMEVIO.Win32;

/// <summary>
/// The DS_* flags of DsGetDcName.
/// </summary>
[Flags]
internal enum DsGetDcNameFlags : uint
{
    None = 0,
    ForceRediscovery = 0x00000001,
    DirectoryServiceRequired = 0x00000010,
    DirectoryServicePreferred = 0x00000020,
    GlobalCatalogServerRequired = 0x00000040,
    PdcRequired = 0x00000080,
    BackgroundOnly = 0x00000100,
    IpRequired = 0x00000200,
    KdcRequired = 0x00000400,
    TimeServerRequired = 0x00000800,
    WritableRequired = 0x00001000,
    GoodTimeServerPreferred = 0x00002000,
    AvoidSelf = 0x00004000,
    OnlyLdapNeeded = 0x00008000,
    /// <summary>The domain name given is a NetBIOS name.</summary>
    IsFlatName = 0x00010000,
    /// <summary>The domain name given is a DNS name.</summary>
    IsDnsName = 0x00020000,
    TryNextClosestSite = 0x00040000,
    DirectoryService6Required = 0x00080000,
    WebServiceRequired = 0x00100000,
    /// <summary>Return the names in DNS form.</summary>
    ReturnDnsName = 0x40000000,
    /// <summary>Return the names in NetBIOS form.</summary>
    ReturnFlatName = 0x80000000,
}

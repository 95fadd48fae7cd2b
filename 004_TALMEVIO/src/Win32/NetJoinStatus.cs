namespace TALMEVIO.Win32;

/// <summary>
/// NETSETUP_JOIN_STATUS from NetGetJoinInformation. Joined is another name for a domain member.
/// </summary>
public enum NetJoinStatus : int
{
    NetSetupUnknownStatus = 0,
    NetSetupUnjoined = 1,
    NetSetupWorkgroupName = 2,
    NetSetupDomainName = 3,
    Joined = NetSetupDomainName,
}

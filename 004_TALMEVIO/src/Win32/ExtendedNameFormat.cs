namespace TALMEVIO.Win32;

/// <summary>
/// EXTENDED_NAME_FORMAT, the name formats of GetUserNameEx, GetComputerObjectName and
/// TranslateName. Values 4 and 5 are not used by Windows. Some names share a value so that callers
/// can use the Windows name or a short one.
/// </summary>
public enum ExtendedNameFormat : int
{
    Unknown = 0,
    /// <summary>Fully qualified distinguished name, for example CN=Jeff Smith,OU=Users,DC=Engineering,DC=Microsoft,DC=Com.</summary>
    DistinguishedName = 1,
    Fqdn = DistinguishedName,
    /// <summary>A legacy account name, for example Engineering\JSmith.</summary>
    SamCompatible = 2,
    Display = 3,
    UniqueId = 6,
    /// <summary>A canonical name, for example engineering.microsoft.com/software/someone.</summary>
    Canonical = 7,
    /// <summary>The user principal name, for example someone@example.com.</summary>
    UserPrincipal = 8,
    NameUserPrincipal = UserPrincipal,
    CanonicalEx = 9,
    ServicePrincipal = 10,
    /// <summary>A DNS domain name followed by a backslash and the SAM user name.</summary>
    DnsDomain = 12,
    GivenName = 13,
    Surname = 14,
}

namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

/// <summary>
/// All supported workstation action rule identifier types.
/// </summary>
public enum WorkstationActionRuleIdentifierType
{
    /// <summary>Unknown action rule identifier type or not yet determined.(Default)</summary>
    Unknown = 0,
    /// <summary>Workstation computer name.</summary>
    WorkstationName = 1,
    /// <summary>Workstation Active Directory organization unit.</summary>
    WorkstationOrganizationalUnit = 2,
    /// <summary>Logged-in user name, with or without domain.</summary>
    UserName = 3,
    /// <summary>Logged-in user UPN.</summary>
    UserPrincipalName = 4,
    /// <summary>Logged-in user Active Directory organization unit.</summary>
    UserOrganizationalUnit = 5
}

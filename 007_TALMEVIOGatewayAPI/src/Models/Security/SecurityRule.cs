using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Security;

/// <summary>
/// One access rule of type Default, User or Group. Its Name selects the user or group it applies
/// to, and Priority orders it among other rules.
/// </summary>
public class SecurityRule
{
    public long Id { get; set; }

    /// <summary>
    /// Rule type:
    /// <see cref="RuleTypes.Default"/>,
    /// <see cref="RuleTypes.User"/>,
    /// <see cref="RuleTypes.Group"/>
    /// </summary>
    public string RuleType { get; set; }

    /// <summary>Rule name.</summary>
    /// <remarks>
    /// Default: the name is <see langword="null"/> or empty only if type is <see cref="RuleTypes.Default"/>.
    /// Users: the name is the username.
    /// Groups: the name is the group name.
    /// </remarks>
    public string Name { get; set; }

    /// <summary>Normalized form of <see cref="Name"/> for lookup purposes.</summary>
    [JsonIgnore]
    public string NormalizedName { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Rule priority. Lower numbers are higher priorities.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int Priority { get; set; }

    /// <summary>
    /// Printer and print server grants kept as separate lists, each entry carrying its own
    /// authority.
    /// </summary>
    public List<SecurityRulePrinter> PrinterRules { get; set; } 
    public List<SecurityRulePrintServer> PrintServerRules { get; set; }
    public SecurityGeneralAuthority GeneralAuthority { get; set; }
    public SecurityGeneralAuthority2 GeneralAuthority2 { get; set; }
    public SecurityAuthorization1 Authorization1 { get; set; }
    public SecurityAuthorization2 Authorization2 { get; set; }
    public SecurityAuthorization3 Authorization3 { get; set; }
    /// <summary>
    /// Per-user tab visibility and print and scan limits that this rule carries.
    /// </summary>
    public SecurityRuleProfile Profile { get; set; }
    /// <remarks>If 0: no limit or not set (in this case, the default should be used if not set </remarks>
    public uint SecureScanLicenseCount { get; set; }
}

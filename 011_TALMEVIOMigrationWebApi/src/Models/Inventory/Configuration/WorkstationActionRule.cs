/*
 * Defines a rule that ties a client action to a workstation or a user, matched by an optional
 * domain plus an identifier whose meaning is set by IdentifierType. CsvField attributes mark which
 * columns are exported and imported. GetCsvSampleData supplies example rows, and Update copies
 * only the matching keys from another rule.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration
{
  public class WorkstationActionRule
  {
    /// <summary>
    /// Generated by the database on insert and marked not required for import, unlike
    /// IdentifierType and Identifier.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [CsvField(isIncludedByDefault: true, isRequiredForExport: true, isRequiredForImport: false, headerName: "ID")]
    public long Id { get; set; }

    [CaseInsensitive]
    [CsvField(isIncludedByDefault: true, isRequiredForExport: true, isRequiredForImport: false, headerName: "Domain")]
    public string Domain { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    [CsvField(isIncludedByDefault: true, isRequiredForExport: true, isRequiredForImport: true, headerName: "IdentifierType")]
    public WorkstationActionRuleIdentifierType IdentifierType { get; set; }

    [CaseInsensitive]
    [CsvField(isIncludedByDefault: true, isRequiredForExport: true, isRequiredForImport: true, headerName: "Identifier")]
    public string Identifier { get; set; }

    /// <summary>
    /// Has no CsvField attribute, unlike the fields above; JSON writes it as the enum name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public PossibleClientActions ClientAction { get; set; }

    public virtual Workstation Workstation { get; set; }
    public virtual User User { get; set; }

    /// <summary>
    /// Updates this instance.
    /// </summary>
    /// <param name="other">The other.</param>
    public void Update(WorkstationActionRule other)
    {
      // Only Domain, IdentifierType and Identifier are copied; Id, ClientAction, Workstation and
      // User keep their current values, and a null other throws NullReferenceException.
      this.Domain = other.Domain;
      this.IdentifierType = other.IdentifierType;
      this.Identifier = other.Identifier;
    }

    /// <summary>
    /// Both organizational-unit samples leave Domain null, while the name-based samples set it; no
    /// sample sets ClientAction, so each keeps the enum default.
    /// </summary>
    [CsvSample]
    public static List<WorkstationActionRule> GetCsvSampleData()
    {
      return new List<WorkstationActionRule>
      {
        new WorkstationActionRule
        {
          IdentifierType = WorkstationActionRuleIdentifierType.WorkstationOrganizationalUnit,
          Identifier = "test workstation ou",
        },
        new WorkstationActionRule
        {
          IdentifierType = WorkstationActionRuleIdentifierType.UserOrganizationalUnit,
          Identifier = "test ou",
        },
        new WorkstationActionRule
        {
          IdentifierType = WorkstationActionRuleIdentifierType.WorkstationName,
          Identifier = "test workstation",
          Domain = "domain1",
        },
        new WorkstationActionRule
        {
          IdentifierType = WorkstationActionRuleIdentifierType.UserName,
          Identifier = "test username",
          Domain = "domain2",
        },
      };
    }
  }
}

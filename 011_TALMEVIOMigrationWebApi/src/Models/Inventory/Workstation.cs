/*
 * Models a workstation, identified by domain and name, together with its collection of workstation
 * users.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class Workstation
  {
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
    [CaseInsensitive]
    public string Domain { get; set; }
    [CaseInsensitive]
    public string Name { get; set; }
    public string DistinguishedName { get; set; }

    public ICollection<WorkstationUser> Users { get; set; }

    /// <summary>
    /// Joins name and domain with a dot: Name "pc1" and Domain "corp.local" give "pc1.corp.local";
    /// a null Domain leaves a trailing dot.
    /// </summary>
    public string GetFullName() => $"{Name}.{Domain}";
  }
}

/*
 * Stored user account with a database-generated key, case-insensitive domain, name and principal,
 * and a collection linking it to workstations.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class User
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    [CaseInsensitive]
    public string Domain { get; set; }

    [CaseInsensitive]
    public string Name { get; set; }

    [CaseInsensitive]
    public string UserPrincipal { get; set; }

    public string DistinguishedName { get; set; }

    public ICollection<WorkstationUser> Workstations { get; set; }

    /// <summary>
    /// Joins the values as Name@Domain, so user1 and CORP give user1@CORP; a null part becomes
    /// empty text.
    /// </summary>
    public string GetFullName()
    {
        return Name + "@" + Domain;
    }
}

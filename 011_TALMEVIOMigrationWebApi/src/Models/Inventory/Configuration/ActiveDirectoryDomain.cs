using System;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration
{
  public class ActiveDirectoryDomain
  {
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public long Id { get; set; }

    /// <summary>
    /// Dotted form such as "corp.local"; DistinguishedName holds the LDAP form, e.g.
    /// "DC=corp,DC=local".
    /// </summary>
    public string DnsDomainName { get; set; }

    public string DistinguishedName { get; set; }

    /// <summary>
    /// Gets or sets the last time we scanned this domain for printers.
    /// </summary>
    /// <value>The time when the printers were last scanned.</value>
    public DateTimeOffset? PrintersLastScanned { get; set; }

    /// <summary>
    /// Gets or sets the printers.
    /// </summary>
    /// <value>The printers.</value>
    public virtual ICollection<WindowsPrinter> Printers { get; set; }
  }
}

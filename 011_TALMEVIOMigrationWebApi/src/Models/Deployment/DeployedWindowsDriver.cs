/*
 * Records one deployed Windows driver: its driver index key, the VPSX name, host name and IPP port
 * it was set up against, and the staged Windows driver record it links to.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  public class DeployedWindowsDriver
  {
    /// <summary>
    /// The database assigns this identity value on insert.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    public string DriverIndexKey { get; set; }

    public string VpsxName { get; set; }

    public string VpsxHostName { get; set; }

    public int VpsxIppPort { get; set; }

    /// <summary>
    /// Gets or sets the staged windows driver.
    /// </summary>
    /// <value>The staged windows driver.</value>
    public virtual StagedWindowsDriver StagedWindowsDriver { get; set; }
  }
}

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// Keeps track of deployment attempts on the migration server.
  /// </summary>
  public class DeploymentReport
  {
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    /// <summary>
    /// The three counts are stored as sent, not derived from DeployedPrinters; nothing here keeps
    /// attempts equal to successes plus failures, e.g. 5 = 3 + 2.
    /// </summary>
    public virtual Inventory.WorkstationUser WorkstationUser { get; set; }

    /// <summary>
    /// Foreign key behind WorkstationUser; by EF convention, setting just this id links the report.
    /// </summary>
    public virtual long WorkstationUserId { get; set; }

    /// <summary>
    /// Free-text version of the agent that sent the report.
    /// </summary>
    public string MigrationAgentVersion { get; set; }

    /// <summary>
    /// Gets or sets the deployment timestamp.
    /// </summary>
    /// <value>The deployment timestamp.</value>
    public DateTimeOffset DeploymentTimestamp { get; set; }

    /// <summary>
    /// Gets or sets the client result text.
    /// </summary>
    /// <value>The client result text.</value>
    public string ClientResultText { get; set; }

    /// <summary>
    /// Gets or sets the printer deployment attempt count.
    /// </summary>
    /// <value>The printer deployment attempt count.</value>
    public int PrinterDeploymentAttemptCount { get; set; }

    /// <summary>
    /// Gets or sets the printer deployment success count.
    /// </summary>
    /// <value>The printer deployment success count.</value>
    public int PrinterDeploymentSuccessCount { get; set; }

    /// <summary>
    /// Gets or sets the printer deployment failure count.
    /// </summary>
    /// <value>The printer deployment failure count.</value>
    public int PrinterDeploymentFailureCount { get; set; }

    /// <summary>
    /// Gets or sets the deployed printers.
    /// </summary>
    /// <value>The deployed printers.</value>
    public ICollection<DeployedPrinter> DeployedPrinters { get; set; }
  }
}

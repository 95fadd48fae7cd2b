using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// Represents deployment reports for the last month for a given domain/identifier.
  /// </summary>
  public class DeploymentReportList
  {
    /// <summary>
    /// Gets or sets the domain.
    /// </summary>
    /// <value>The domain.</value>
    public string Domain { get; set; }

    /// <summary>
    /// Gets or sets the identifier (e.g., hostname)
    /// </summary>
    /// <value>The identifier.</value>
    public string Identifier { get; set; }

    /// <summary>
    /// Gets or sets the success count.
    /// </summary>
    /// <value>The success count.</value>
    public int SuccessCount { get; set; }

    /// <summary>
    /// Gets or sets the fail count.
    /// </summary>
    public int FailCount { get; set; }

    /// <summary>
    /// Gets or sets the attempt count.
    /// </summary>
    public int AttemptedCount { get; set; }

    /// <summary>
    /// Gets or sets the reports.
    /// </summary>
    /// <value>The reports.</value>
    public IEnumerable<DeploymentReport> Reports { get; set; }
    /// <summary>
    /// Gets or sets the rule id.
    /// </summary>
    /// <value>The rule identifier.</value>
    public long? RuleId { get; set; }
  }
}

/*
 * Links a user to a workstation and keeps their scan and deployment history, with nullable
 * pointers to the latest snapshot and latest deployment report next to the full collections. The
 * two name helpers forward to the related Workstation and User.
 */
using TALMEVIO.Migration.WebApi.Models.Deployment;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WorkstationUser
  {
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
    public virtual User User { get; set; }

    public virtual long UserId { get; set; }
    public virtual Workstation Workstation { get; set; }

    public virtual long WorkstationId { get; set; }

    public DateTimeOffset? LatestScanTime { get; set; }

    public DateTimeOffset? LatestDeploymentTime { get; set; }

    public virtual WorkstationSnapshot LatestSnapshot { get; set; }
    /// <summary>
    /// Nullable, so a workstation user with no snapshot yet has no latest one;
    /// LatestDeploymentReportId works the same way for deployment reports.
    /// </summary>
    public virtual long? LatestSnapshotId { get; set; }
    public virtual ICollection<WorkstationSnapshot> Snapshots { get; set; }

    public virtual DeploymentReport LatestDeploymentReport { get; set; }
    public virtual long? LatestDeploymentReportId { get; set; }
    public virtual ICollection<DeploymentReport> DeploymentReports { get; set; }

    /// <summary>
    /// Returns null instead of throwing when Workstation or User is null.
    /// </summary>
    public string GetFullWorkstationName() => Workstation?.GetFullName();
    public string GetFullUserName() => User?.GetFullName();
  }
}

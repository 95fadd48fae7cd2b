/*
 * Incoming report of release progress: one notification id and a list of job results keyed by
 * GlobalId. The results carry the same fields as DirectSecureReleaseJobStatus but have no device
 * id or response time.
 */
using System.Collections.Generic;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DirectSecureReleaseStatusReport
{
    [Unrestricted("No annotation necessary")]
    public string ReleaseNotificationId { get; set; }

    /// <summary>
    /// Defaults to an empty list, so a report that carries no jobs still enumerates without a null
    /// check.
    /// </summary>
    [Unrestricted("No annotations necessary")]
    public ICollection<DirectSecureReleaseStatusReportJob> Jobs { get; set; } =
        new List<DirectSecureReleaseStatusReportJob>();
}

public class DirectSecureReleaseStatusReportJob
{
    public string GlobalId { get; set; }

    public string Status { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorDescription { get; set; }

    public long? PrintedBytes { get; set; }

    public int? PrintedPages { get; set; }

    public bool? PrintedDuplex { get; set; }

    public bool? PrintedColor { get; set; }
}

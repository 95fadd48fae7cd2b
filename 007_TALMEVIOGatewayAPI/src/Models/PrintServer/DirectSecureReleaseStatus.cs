/*
 * Describes one direct secure release: its user, personal queue, printer and server, plus one job
 * entry per device. Each job's Status holds one of the string constants declared below, and result
 * fields stay empty until a result arrives.
 */
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DirectSecureReleaseStatus
{
    // Known device status constants (for clarity)
    public const string Unknown = "unknown";
    public const string NotificationSent = "notificationSent";
    public const string NotificationReceived = "notificationReceived";
    public const string Submitting = "submitting";
    public const string Completed = "completed";
    public const string Failed = "failed";
    public const string TemporaryError = "temporaryError";
    public const string Canceled = "canceled";

    public string Id { get; set; }

    public string User { get; set; }

    public string PersonalQ { get; set; }

    public string Printer { get; set; }

    public string Server { get; set; }

    /// <summary>
    /// Starts as an empty list, so jobs can be added or enumerated without a null check.
    /// </summary>
    public ICollection<DirectSecureReleaseJobStatus> Jobs { get; set; } =
        new List<DirectSecureReleaseJobStatus>();
}

public class DirectSecureReleaseJobStatus
{
    public string DeviceId { get; set; }

    public string GlobalId { get; set; }

    public string Status { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorDescription { get; set; }

    /// <summary>
    /// These counters and flags are nullable and stay null until a result is recorded for the job.
    /// </summary>
    public long? PrintedBytes { get; set; }

    public int? PrintedPages { get; set; }
    
    public bool? PrintedDuplex { get; set; }

    public bool? PrintedColor { get; set; }

    public System.DateTime? LastResponseTime { get; set; }
}

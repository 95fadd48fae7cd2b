namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "System:Audit": periodic audit reports of the local printers and their expiry.
/// </summary>
public class AuditConfiguration
{
    public bool IsEnabled { get; set; }

    /// <summary>
    /// Time between two audit reports.
    /// </summary>
    public TimeSpan? Interval { get; set; }

    /// <summary>
    /// Date after which no more reports are made.
    /// </summary>
    public string? EndOn { get; set; }

    /// <summary>
    /// Days after which audit records expire.
    /// </summary>
    public int Expire { get; set; }

    /// <summary>
    /// Days after which expired audit records are deleted.
    /// </summary>
    public int Purge { get; set; }

    /// <summary>
    /// Host the audit data is reported to.
    /// </summary>
    public string? Host { get; set; }

    /// <summary>
    /// Timeout of one audit upload request.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);
}

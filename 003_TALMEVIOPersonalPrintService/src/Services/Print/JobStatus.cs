/*
 * Flags for where a print job stands in server processing, download, spooling and completion, with
 * an error text beside each failure flag and whether the job can still be cancelled.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.Print;

/// <summary>
/// Represents the current status of a print job
/// </summary>
public class JobStatus
{
    public bool IsServerProcessing { get; set; }
    public bool IsDownloading { get; set; }
    public bool IsDownloadFailed { get; set; }
    public string? DownloadErrorText { get; set; }
    public bool IsSpooling { get; set; }
    public bool IsSpoolFailed { get; set; }
    public string? SpoolErrorText { get; set; }
    public bool IsCancelable { get; set; }
    public bool IsComplete { get; set; }
}

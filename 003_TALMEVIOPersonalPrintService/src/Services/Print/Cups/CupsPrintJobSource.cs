/*
 * Exposes CUPS print jobs as LocalPrintJob records for one printer. GetJobs maps each job's fields
 * and translates its IPP job state into a PrintJobStatus. Pages and PagesPrinted are always zero.
 * Delete, pause, restart and resume are not available through this source; each of them throws
 * NotSupportedException.
 */
using System.Runtime.Versioning;
using TALMEVIO.Cups;
using TALMEVIO.Cups.Flags;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Cups;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrintJobSource : ILocalPrintJobSource
{
    private readonly ICupsInterface _cupsInterface;
    
    public CupsPrintJobSource(ICupsInterface cupsInterface)
    {
        _cupsInterface = cupsInterface;
    }

    public void DeleteJob(LocalPrintJob job)
    {
        throw new NotSupportedException();
    }

    public IEnumerable<LocalPrintJob> GetJobs(string printer)
    {
        var jobs = _cupsInterface.GetJobs(printer);
        // Select is deferred, so each LocalPrintJob is built only when the caller enumerates the
        // result, and it is built again on every enumeration.
        return jobs.Select(j => new LocalPrintJob
        {
            JobId = (uint) j.Id,
            Document = j.Title,
            Pages = 0,
            PagesPrinted = 0,
            PrinterName = j.DestinationName,
            Size = j.Size,
            Status = TranslateStatus(j.IppJobState), 
            StatusDescription = j.IppJobState.ToString(),
            Submitted = j.CreationTime,
            UserName = j.User
        });
    }

    /// <summary>
    /// Held and Stopped both map to Paused. Any state without its own case, such as a value added
    /// to the enum later, becomes Unknown.
    /// </summary>
    private static PrintJobStatus TranslateStatus(IppJobState state)
    {
        return state switch
        {
            IppJobState.Aborted => PrintJobStatus.Error,
            IppJobState.Canceled => PrintJobStatus.Deleted,
            IppJobState.Completed => PrintJobStatus.Printed,
            IppJobState.Held => PrintJobStatus.Paused,
            IppJobState.Pending => PrintJobStatus.Spooling,
            IppJobState.Processing => PrintJobStatus.Printing,
            IppJobState.Stopped => PrintJobStatus.Paused,
            _ => PrintJobStatus.Unknown,
        };
    }

    public void PauseJob(LocalPrintJob job)
    {
        throw new NotSupportedException();
    }

    public void RestartJob(LocalPrintJob job)
    {
        throw new NotSupportedException();
    }

    public void ResumeJob(LocalPrintJob job)
    {
        throw new NotSupportedException();
    }
}

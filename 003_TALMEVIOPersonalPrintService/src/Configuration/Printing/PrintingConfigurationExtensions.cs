/*
 * Chooses the wait before retrying a job by exact match on its status message. Not accepting jobs
 * and printer busy have their own intervals, several printer fault states share
 * ErrorStatusRetryInterval, and anything else, null included, uses AutoRetryInterval.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public static class PrintingConfigurationExtensions
{
    public static TimeSpan GetRetryInterval(this PrintingConfiguration cfg, ManagedJob job)
    {
        switch (job.StatusMessage)
        {
            case "Not accepting jobs":
                return cfg.NotAcceptingJobsRetryInterval;
            case "Printer busy":
                return cfg.PrinterBusyRetryInterval;
        }

        // Matching is case-sensitive. With default settings "Paper jam" waits 10 seconds, while
        // "paper jam" falls through and waits 30.
        switch (job.StatusMessage)
        {
            case "Printer stopped":
            case "Out of paper":
            case "Paper jam":
            case "Out of ink/toner":
            case "Tray missing":
            case "Output tray full":
            case "Disk full":
            case "Too hot":
            case "Cover open":
                return cfg.ErrorStatusRetryInterval;
        }

        return cfg.AutoRetryInterval;
    }
}

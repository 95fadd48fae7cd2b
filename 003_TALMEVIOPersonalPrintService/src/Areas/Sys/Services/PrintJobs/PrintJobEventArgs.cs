/*
 * Event data carrying the managed print job an event concerns.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

public class PrintJobEventArgs(ManagedJob job) : EventArgs
{
    public ManagedJob Job { get; } = job;
}

using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// Which print server jobs to list, and which page of them.
    /// </summary>
    public class VpsxPrintJobPagingMask
    {
        /// <summary>
        /// The jobs of every printer rather than of the one asked for.
        /// </summary>
        public bool AllPrinters { get; set; }

        /// <summary>
        /// Number of jobs to skip; null lists from the start without paging.
        /// </summary>
        public int? Scroll { get; set; }

        public int? ItemsPerPage { get; set; }

        public string? SearchText { get; set; }

        public string? SortBy { get; set; }

        public VpsxSortOrder SortOrder { get; set; } = VpsxSortOrder.Ascending;

        public JobFilter JobFilter { get; set; } = JobFilter.AllJobs;

        public JobTypes JobTypes { get; set; } = JobTypes.AllJobs;

        public JobStatusFilter JobStatus { get; set; } = JobStatusFilter.All;

        /// <summary>
        /// Print server printer the jobs are listed for.
        /// </summary>
        public string? PrinterName { get; set; }

        /// <summary>
        /// Position marker of the print server for the next page; cleared to start again.
        /// </summary>
        public string? VPSID { get; set; }

        /// <summary>
        /// Sorts by submission time (newest or oldest first) or by document name.
        /// </summary>
        public void SetSortBy(JobSortMethod method)
        {
            switch (method)
            {
                case JobSortMethod.PrintTimeOldest:
                    SortBy = "ctimestamp";
                    SortOrder = VpsxSortOrder.Ascending;
                    break;
                case JobSortMethod.DocumentName:
                    SortBy = "filename";
                    SortOrder = VpsxSortOrder.Ascending;
                    break;
                default:
                    SortBy = "ctimestamp";
                    SortOrder = VpsxSortOrder.Descending;
                    break;
            }
        }

        /// <summary>
        /// Whether a local job belongs in the list this mask selects: its status, print type,
        /// delegation and the search text.
        /// </summary>
        public bool IsMatch(ManagedJob job)
        {
            if (job == null)
            {
                return false;
            }

            var statusCategory = job.Status switch
            {
                PrintJobStatus.Error or PrintJobStatus.UserIntervention or PrintJobStatus.PaperOut
                    or PrintJobStatus.Offline or PrintJobStatus.BlockedDeviceQueue => JobStatusFilter.FailureGeneric,
                PrintJobStatus.Printed or PrintJobStatus.Complete or PrintJobStatus.Deleted => JobStatusFilter.Success,
                _ => JobStatusFilter.QueuedJobs
            };
            if ((JobStatus & statusCategory) == 0)
            {
                return false;
            }

            var printTypeMatches = JobFilter switch
            {
                JobFilter.SecurePrint => job.IsGatewayDsr,
                JobFilter.DirectPrint => !job.IsGatewayDsr,
                _ => true
            };
            if (!printTypeMatches)
            {
                return false;
            }

            if (JobTypes.HasFlag(JobTypes.OnlyDelegateJobs) && !(job.Delegates?.Count > 0))
            {
                return false;
            }

            return string.IsNullOrEmpty(SearchText)
                   || (job.Document?.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ?? false);
        }
    }
}

using System;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    /// <summary>
    /// Defines the job filter to use for filtering job lists in the UI.
    /// </summary>
    [Flags]
    public enum JobStatusFilter
    {
        /// <summary>
        /// Bit flags; several status groups can be combined in one filter.
        /// </summary>
        Unknown = 0,
        QueuedJobs = 1,
        Success = 2,
        FailureGeneric = 4,
        /// <summary>
        /// All is QueuedJobs | Success | FailureGeneric (1 + 2 + 4 = 7); a new status bit must also
        /// be added here.
        /// </summary>
        All = 7
    }
}

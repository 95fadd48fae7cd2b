using System;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    /// <summary>
    /// Bit flags; AllJobs and OnlyDelegateJobs can be combined.
    /// </summary>
    [Flags]
    public enum JobTypes
    {
        /// <summary>
        /// Zero means no job type is selected.
        /// </summary>
        Unknown = 0,
        AllJobs = 1,
        /// <summary>
        /// Show only delegate jobs for other user.
        /// </summary>
        OnlyDelegateJobs = 2,       
    }
}

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    /// <summary>
    /// Defines the job filter to use for filtering job lists in the UI.
    /// </summary>
    public enum JobFilter
    {
        /// <summary>
        /// Zero is Unknown, so an unset filter value is never mistaken for a real filter.
        /// </summary>
        Unknown = 0,
        AllJobs = 1,
        SecurePrint = 2,
        DirectPrint = 3,
    }
}

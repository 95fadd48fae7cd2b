namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Request to update the managed printers and drivers, answered with whether it started.
    /// </summary>
    public class SystemUpdate
    {
        public bool EnableDebug { get; set; }

        public bool SavePrinterNames { get; set; }

        /// <summary>
        /// Answer only once the update has finished.
        /// </summary>
        public bool WaitForCompletion { get; set; }

        public bool IsStarted { get; set; }
    }
}

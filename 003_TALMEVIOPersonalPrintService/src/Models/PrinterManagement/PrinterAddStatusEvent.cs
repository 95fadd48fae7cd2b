namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// Progress of a printer installation.
    /// </summary>
    public class PrinterAddStatusEvent
    {
        public string IppUrl { get; set; }

        public PrinterAddStatusType StatusType { get; set; }

        /// <summary>
        /// Percent done.
        /// </summary>
        public double Progress { get; set; }

        public string? LogText { get; set; }

        public PrinterAddErrorType ErrorType { get; set; }

        /// <summary>
        /// The installation ended in failure.
        /// </summary>
        public bool IsFailed => StatusType == PrinterAddStatusType.Failed;
    }
}

namespace TALMEVIO.PersonalPrint.Service.Models.Audit
{
    /// <summary>
    /// Request for an audit report, answered with whether it started.
    /// </summary>
    public class AuditReport
    {
        /// <summary>
        /// Asked for by hand rather than by the schedule.
        /// </summary>
        public bool IsManual { get; set; }

        public AuditReportResult Result { get; set; }
    }
}

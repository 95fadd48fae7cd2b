/*
 * Outcomes of starting an audit report; the zero default is AuditReportStarted.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Audit
{
    public enum AuditReportResult
    {
        AuditReportStarted,
        AuditDisabled,
        AuditHostNotConfigured,
        GatewayNotConfigured,
    }
}

/*
 * Audit client kinds; the zero default is DRVX, because None is declared third.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Audit
{
    public enum AuditClient
    {
        DRVX, PPM, None, Host, Gateway, Iperius
    }
}

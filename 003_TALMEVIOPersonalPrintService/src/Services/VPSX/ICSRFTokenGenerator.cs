/*
 * Produces a CSRF token string from a session ID string.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface ICSRFTokenGenerator
    {
        string GenerateToken(string sessionID);
    }
}

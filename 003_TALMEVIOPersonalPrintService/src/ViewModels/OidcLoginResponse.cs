/*
 * Result of an OIDC login attempt: a success flag and a message.
 */
namespace TALMEVIO.PersonalPrint.Service.ViewModels
{
    public class OidcLoginResponse
    {
        public bool Success { get; set; }
        
        public string Message { get; set; }
    }
}

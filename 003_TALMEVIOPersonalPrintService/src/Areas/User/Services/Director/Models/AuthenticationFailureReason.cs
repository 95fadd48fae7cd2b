/*
 * Separates rejected credentials from failures of the authentication source itself.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public enum AuthenticationFailureReason
{
    CredentialsValidationFailed,
    AuthenticationSourceFailure
}

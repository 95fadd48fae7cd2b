using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.Authentication;

/// <summary>
/// Raised by the authentication configuration monitor; tells what kind of change happened.
/// </summary>
public class AuthenticationConfigChangedEvent : EventArgs
{
    public AuthConfigChangeType ChangeType { get; init; }
}

/*
 * Login settings: the authentication method and which actions require remote authentication,
 * defaulting to Any.
 */
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class LoginServiceConfig
{
    public AuthenticationMethod AuthenticationMethod { get; set; }

    public ActionRequiringRemoteAuth ActionRequiringRemoteAuth { get; set; } =
        ActionRequiringRemoteAuth.Any;
}

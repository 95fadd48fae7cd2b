using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// A persisted ticket stays valid only while it was issued by the authentication method that is
/// configured now; the sign-in handlers name their tickets' scheme after their method.
/// </summary>
public class AuthenticationTicketValidator : ITicketValidator
{
    private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;

    public AuthenticationTicketValidator(IOptionsMonitor<AuthenticationConfig> authConfig)
    {
        _authConfig = authConfig;
    }

    public Task<bool> IsValidAsync(AuthenticationTicket ticket)
    {
        var method = _authConfig.CurrentValue?.Login?.AuthenticationMethod ?? AuthenticationMethod.None;
        return Task.FromResult(method != AuthenticationMethod.None &&
                               string.Equals(ticket.AuthenticationScheme, method.ToString(), StringComparison.Ordinal));
    }
}

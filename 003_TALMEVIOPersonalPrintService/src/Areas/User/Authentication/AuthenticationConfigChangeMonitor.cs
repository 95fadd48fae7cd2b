using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.Authentication;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Compares each reloaded authentication configuration with the previous one and raises
/// <see cref="AuthenticationConfigChanged"/> when the method, its authority or the remote
/// authentication requirements changed.
/// </summary>
public sealed class AuthenticationConfigChangeMonitor : IAuthenticationConfigChangeMonitor, IDisposable
{
    private readonly IDisposable? _subscription;
    private AuthenticationConfig _current;

    public AuthenticationConfigChangeMonitor(IOptionsMonitor<AuthenticationConfig> authConfig)
    {
        _current = authConfig.CurrentValue ?? new AuthenticationConfig();
        _subscription = authConfig.OnChange(OnConfigChanged);
    }

    public event EventHandler<AuthenticationConfigChangedEvent>? AuthenticationConfigChanged;

    private void OnConfigChanged(AuthenticationConfig config)
    {
        var previous = _current;
        _current = config ?? new AuthenticationConfig();

        var changeType = GetChangeType(previous, _current);
        if (changeType != AuthConfigChangeType.NothingChanged)
        {
            AuthenticationConfigChanged?.Invoke(this, new AuthenticationConfigChangedEvent { ChangeType = changeType });
        }
    }

    internal static AuthConfigChangeType GetChangeType(AuthenticationConfig previous, AuthenticationConfig current)
    {
        var method = current.Login?.AuthenticationMethod ?? AuthenticationMethod.None;
        if ((previous.Login?.AuthenticationMethod ?? AuthenticationMethod.None) != method)
        {
            return AuthConfigChangeType.MethodChanged;
        }

        if (GetAuthority(previous, method) != GetAuthority(current, method))
        {
            return AuthConfigChangeType.AuthorityChanged;
        }

        if (previous.Login?.ActionRequiringRemoteAuth != current.Login?.ActionRequiringRemoteAuth)
        {
            return AuthConfigChangeType.AuthReqsChanged;
        }

        return AuthConfigChangeType.NothingChanged;
    }

    private static Uri? GetAuthority(AuthenticationConfig config, AuthenticationMethod method) => method switch
    {
        AuthenticationMethod.Gateway => config.GatewayUrl,
        AuthenticationMethod.Director => config.DirectorUrl,
        AuthenticationMethod.ServerX => config.ServerXUrl,
        _ => null
    };

    public void Dispose() => _subscription?.Dispose();
}

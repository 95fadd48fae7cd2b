using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Reads the Director URL from the authentication configuration on every call, so a
/// configuration reload takes effect without restarting.
/// </summary>
internal class DirectorUriProvider : IDirectorUriProvider
{
    private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;

    public DirectorUriProvider(IOptionsMonitor<AuthenticationConfig> authConfig)
    {
        _authConfig = authConfig;
    }

    public Uri ServiceUri => _authConfig.CurrentValue?.DirectorUrl
        ?? throw new ConfigurationException("No DirectorUrl is configured");
}

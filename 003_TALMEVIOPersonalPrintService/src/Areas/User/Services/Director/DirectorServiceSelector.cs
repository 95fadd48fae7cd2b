using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Picks the first registered provider that authorizes the signed-in user under the current
/// configuration; with none, the local provider (features not licensed) is used.
/// </summary>
internal class DirectorServiceSelector : IDirectorServiceSelector
{
    private readonly IEnumerable<IDirectorServiceProvider> _serviceProviders;
    private readonly LocalDirectorServiceProvider _localServiceProvider;
    private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;
    private readonly AuthenticationStateProvider _authenticationStateProvider;

    public DirectorServiceSelector(
        IEnumerable<IDirectorServiceProvider> serviceProviders,
        LocalDirectorServiceProvider localServiceProvider,
        IOptionsMonitor<AuthenticationConfig> authConfig,
        AuthenticationStateProvider authenticationStateProvider)
    {
        _serviceProviders = serviceProviders;
        _localServiceProvider = localServiceProvider;
        _authConfig = authConfig;
        _authenticationStateProvider = authenticationStateProvider;
    }

    private async Task<IDirectorServiceProvider> GetServiceProviderAsync()
    {
        var config = _authConfig.CurrentValue ?? new AuthenticationConfig();
        var state = await _authenticationStateProvider.GetAuthenticationStateAsync();

        foreach (var serviceProvider in _serviceProviders)
        {
            if (serviceProvider.IsAuthorized(config, state.User))
            {
                return serviceProvider;
            }
        }

        return _localServiceProvider;
    }

    public async Task<IAddressBookService> GetAddressBookService() => (await GetServiceProviderAsync()).GetAddressBookService();

    public async Task<IUserService> GetUserService() => (await GetServiceProviderAsync()).GetUserService();

    public async Task<IPreferencesService> GetPreferencesService() => (await GetServiceProviderAsync()).GetPreferencesService();

    public async Task<IProfileService> GetProfileService() => (await GetServiceProviderAsync()).GetProfileService();

    public async Task<IPullPrintDelegateService> GetPullPrintService() => (await GetServiceProviderAsync()).GetPullPrintService();
}

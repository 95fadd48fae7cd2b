/*
 * Builds loopback URLs for the local user service's Blazor and API endpoints from the configured
 * port and a TLS flag, reading current option values on each access so later URLs pick up changes.
 */
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.Configuration;
using System;

internal class UserServiceUrlProvider : IUserServiceUrlProvider, IServiceUriProvider
{
    private IOptionsMonitor<ClientAppConfiguration> clientOptions;
    private IOptionsMonitor<UserServiceConfig> userServiceOptions;

    public UserServiceUrlProvider(
        IOptionsMonitor<ClientAppConfiguration> clientOptions,
        IOptionsMonitor<UserServiceConfig> userServiceOptions)
    {
        this.clientOptions = clientOptions;
        this.userServiceOptions = userServiceOptions;
    }

    public Uri BlazorUri
    {
        get { return this.ResolveUrl(@"/_blazor"); }
    }
    public Uri ServiceUri
    {
        get { return this.ResolveUrl(@"/api/user"); }
    }

    private Uri ResolveUrl(string path)
    {
        // A missing client config and a port of 0 both count as unset, and both throw.
        if ((clientOptions.CurrentValue?.UserServicePort ?? 0) == 0)
        {
            throw new ConfigurationException("No userServicePort found in clientConfig.json");
        }

        var useTls = userServiceOptions.CurrentValue?.EnableUserIPCOverTLS ?? false;

        // Example: port 5000 with TLS enabled yields https on the loopback host at port 5000,
        // followed by the given path.
        return new Uri($"{(useTls ? "https" : "http")}://127.0.0.1:{clientOptions.CurrentValue?.UserServicePort}{path}");
    }
}

/*
 * Connects or reconnects the user's VSPA session in response to sign-in and workstation unlock. As
 * a hosted service, StartAsync attaches handlers to the authentication state provider and to the
 * system session-change event, and StopAsync detaches them. Both methods do nothing unless the
 * login configuration selects Gateway authentication. Each handler acts only when VSPA operation
 * is Automatic: it refreshes the session info and asks the VSPA service to process a Connect or
 * Reconnect event, logging rather than rethrowing on failure.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Security.Claims;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
public sealed class VspaConnectionManager : IHostedService {
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;
    private readonly IVspaService _vspaService;
    private readonly IVspaSessionSource _vspaSessionSource;
    private readonly ISystemServiceEventSource _systemEvents;
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
    /// <summary>
    /// Nullable, and read through null-conditional access. If the options, their value or the
    /// method are absent, the comparison with Gateway is false and the manager stays inactive.
    /// </summary>
    private readonly IOptionsMonitor<LoginConfiguration>? _loginConfig;
    private readonly ILogger<VspaConnectionManager> _logger;
    public VspaConnectionManager(PersistentAuthenticationStateProvider authenticationStateProvider, IVspaService vspaService, IVspaSessionSource vspaSessionSource, 
            ISystemServiceEventSource systemEvents, IOptionsMonitor<VspaConfiguration> vspaConfig, IOptionsMonitor<LoginConfiguration>? loginConfig, ILogger<VspaConnectionManager> logger) {
        _authenticationStateProvider = authenticationStateProvider;
        _vspaService = vspaService;
        _vspaSessionSource = vspaSessionSource;
        _systemEvents = systemEvents;
        _vspaConfig = vspaConfig;
        _loginConfig = loginConfig;
        _logger = logger;
    }
    public Task StartAsync(CancellationToken cancellationToken) {
        if (_loginConfig?.CurrentValue?.AuthenticationMethod != AuthenticationMethod.Gateway) {
            return Task.CompletedTask;
        }

        _logger.LogInformation("Starting VSPA connection manager");
        _authenticationStateProvider.AuthenticationStateChanged += AuthenticationStateChanged;
        _systemEvents.SessionChanged += SessionChanged;
        return Task.CompletedTask;
    }
    public Task StopAsync(CancellationToken cancellationToken) {
        // Uses the same condition as StartAsync, so it unsubscribes only under the configuration
        // in which StartAsync subscribed.
        if (_loginConfig?.CurrentValue?.AuthenticationMethod != AuthenticationMethod.Gateway) {
            return Task.CompletedTask;
        }

        _logger.LogInformation("Stopping VSPA connection manager");
        _authenticationStateProvider.AuthenticationStateChanged -= AuthenticationStateChanged;
        _systemEvents.SessionChanged -= SessionChanged;
        return Task.CompletedTask;
    }
    private async void AuthenticationStateChanged(Task<AuthenticationState> task) {
        if (_vspaConfig.CurrentValue.Operation != VspaOperation.Automatic) {
            return;
        }

        try {
            // The provider hands over a task rather than a state, so it is awaited here. A faulted
            // task lands in the catch below.
            AuthenticationState state = await task;
            // The session is refreshed before the identity check, so the refresh happens even when
            // the user is not authenticated. Only an authenticated identity leads to a Connect
            // event.
            VspaSession session = await _vspaSessionSource.GetSessionInfoAsync(true);
            if (state.User.Identity is not null && state.User.Identity.IsAuthenticated) {
                await _vspaService.ProcessEventAsync(session, VspaEventType.Connect);
            }
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to connect VSPA session after authentication state change");
        }
    }
    private async void SessionChanged(object? sender, SessionChangedEvent? session) {
        // Only SessionUnlock is handled; every other change reason returns without work.
        if (_vspaConfig.CurrentValue.Operation != VspaOperation.Automatic || session.Reason != SessionChangeReason.SessionUnlock) {
            return;
        }

        _logger.LogInformation("VSPA connection: session unlocked");
        try {
            // Order matters. The session is read first without forcing a refresh, so it still
            // holds the pre-unlock terminal, and only then is it refreshed to get the current one.
            VspaSession oldVspaSession = await _vspaSessionSource.GetSessionInfoAsync();
            VspaSession newVspaSession = await _vspaSessionSource.GetSessionInfoAsync(forceRefresh: true);
            // Reconnect is sent when the old terminal is unknown or differs ignoring case. For
            // example, "WS01" then "ws01" sends nothing, while "WS01" then "WS02" sends Reconnect.
            // A null new terminal against a non-null old one also sends Reconnect.
            if (oldVspaSession.Terminal == null || !oldVspaSession.Terminal.Equals(newVspaSession.Terminal, StringComparison.OrdinalIgnoreCase)) {
                await _vspaService.ProcessEventAsync(newVspaSession, VspaEventType.Reconnect);
            }
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to reconnect VSPA session after session unlock");
        }
    }
}

/*
 * Runs as a hosted background service that keeps a SignalR client connection to the system service
 * hub for this desktop session. ExecuteAsync creates the connection, binds each hub method name to
 * a handler and wires close, reconnect, authentication and group events. It then retries the
 * connection until it starts and registers this session's details. Incoming calls start print jobs
 * on a background task, pass install and session notices to the event source, begin shutdown or
 * clear the stored login ticket. Outgoing calls report registration, login, logoff and group
 * changes through the shared _hub field, which ExecuteAsync assigns before any of these handlers
 * can run.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Lifetime;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Components.Authorization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.HubClients;

public class SystemServiceHubClient : BackgroundService
{
    private readonly ILogger<SystemServiceHubClient> _logger;
    private readonly HubConnectionProvider<SystemServiceHubClient> _connectionProvider;
    private readonly IDesktopSessionInfoProvider _sessionInfoProvider;
    private readonly ISystemServiceEventSource _systemServiceEvents;
    private readonly IPrintService _printService;
    private readonly IShutdownService _shutdownService;
    private readonly IUserServiceGatewayInteraction _gatewayInteraction;
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;
    private readonly TimeProvider _timeProvider;

    /// <summary>
    /// Null until ExecuteAsync assigns it; the handlers and event callbacks use it without null
    /// checks, which works because they are attached only after the assignment.
    /// </summary>
    private HubConnection? _hub;

    public SystemServiceHubClient(
        ILogger<SystemServiceHubClient> logger,
        HubConnectionProvider<SystemServiceHubClient> connectionProvider,
        IDesktopSessionInfoProvider sessionInfoProvider,
        ISystemServiceEventSource systemServiceEvents,
        IPrintService printService,
        IShutdownService shutdownService,
        IUserServiceGatewayInteraction gatewayInteraction,
        PersistentAuthenticationStateProvider authenticationStateProvider,
        TimeProvider timeProvider)
    {
        _logger = logger;
        _connectionProvider = connectionProvider;
        _sessionInfoProvider = sessionInfoProvider;
        _systemServiceEvents = systemServiceEvents;
        _printService = printService;
        _shutdownService = shutdownService;
        _gatewayInteraction = gatewayInteraction;
        _authenticationStateProvider = authenticationStateProvider;
        _timeProvider = timeProvider;

        // No need to add cleanup code for our SignalR client, since it will be cleaned up when we get a
        // disconnect message:
        // https://learn.microsoft.com/en-us/aspnet/core/signalr/background-services?view=aspnetcore-7.0
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Every hub handler is attached before EstablishConnectionAsync starts the connection, so
        // no call from the hub arrives before its handler exists.
        _hub = _connectionProvider.CreateHubConnection();

        // Accept requests from the system service

        _hub.On<ManagedJob>("PrintJobAsync", OnPrintJobAsync);
        // The string must match the name the server invokes, and the generic arguments give the
        // count and order of values, here the install first and then its status.
        _hub.On<ManagedPrinterInstall, PrinterAddStatusEvent>("InstallStatusChangedAsync",
            OnInstallStatusChanged);
        _hub.On<ManagedPrinterInstall, PrinterInstallLogEntry>("InstallLogEventAsync",
            OnInstallLogEvent);
        _hub.On<ManagedPrinterInstall>("InstallCompleteAsync", OnPrinterInstalledEvent);
        _hub.On<ManagedPrinterInstall>("UninstallCompleteAsync", OnPrinterUninstalledEvent);
        _hub.On<SessionChange>("SessionChangedAsync", OnSessionChanged);
        _hub.On("ShutdownAsync", OnShutdownAsync);
        _hub.On("LogoutAsync", OnLogoutAsync);

        // Closed is raised when the connection ends without recovering; unless the service is
        // stopping, the same start-and-register loop runs again, so a closed connection is retried
        // every second until it connects.
        _hub.Closed += async ex =>
        {
            if (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogWarning(ex, "Reattempting connection to system service hub due to closed connection");
                await EstablishConnectionAsync(stoppingToken);
            }
        };
        // A reconnected SignalR client gets a new connection id, so the session is registered
        // again to give the system service the new id; the delegate is kept in a local so the same
        // instance can be removed on stop.
        Func<string?, Task> onReconnected = async connectionId => { await RegisterConnectionAsync(stoppingToken); };
        _hub.Reconnected += onReconnected;

        _authenticationStateProvider.AuthenticationStateChanged += AuthStateChangedAsync;
        _printService.GroupMembershipChanged += OnGroupMembershipChangedAsync;
        // On stop, the Reconnected, authentication and group handlers are removed; the Closed
        // handler stays attached but checks the token itself.
        stoppingToken.Register(() =>
        {
            _hub.Reconnected -= onReconnected;
            _authenticationStateProvider.AuthenticationStateChanged -= AuthStateChangedAsync;
            _printService.GroupMembershipChanged -= OnGroupMembershipChangedAsync;
        });
        // ExecuteAsync completes once the first registration is sent, while the connection and its
        // handlers keep working afterwards.
        await EstablishConnectionAsync(stoppingToken);
    }

    private async Task EstablishConnectionAsync(CancellationToken stoppingToken)
    {
        // Only the first failure is logged as an error, so a long outage retried every second does
        // not flood the log.
        bool firstFailure = true;
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await _hub.StartAsync(stoppingToken);
                break;
            }
            catch (Exception e)
            {
                if (firstFailure)
                {
                    _logger.LogError(e, "Initial connection to the system service hub failed, will retry until connected");
                    firstFailure = false;
                }
                // When stopping, Task.Delay throws OperationCanceledException, which leaves the
                // method through the exception rather than through the loop condition.
                await Task.Delay(TimeSpan.FromSeconds(1), stoppingToken);
            }
        }

        await RegisterConnectionAsync(stoppingToken);
    }

    private async Task RegisterConnectionAsync(CancellationToken stoppingToken)
    {
        using (_logger.WithProperty("hubConnectionId", _hub.ConnectionId).BeginScope())
        {
            _logger.LogInformation("Connected to the system service hub");

            // Register this client
            var sessionInfo = await _sessionInfoProvider.GetSessionInfoAsync();
            // Sending the connection id lets the system service reach this client; the gateway
            // subject is the sub claim of the current gateway login.
            sessionInfo.ConnectionId = _hub.ConnectionId;
            sessionInfo.GatewaySubject = await _gatewayInteraction.GetUserClaimAsync("sub");
            _logger
                .WithProperty("sessionId", sessionInfo.SessionId)
                .WithProperty("userName", sessionInfo.UserName)
                .WithProperty("domainUser", sessionInfo.DomainUser)
                .WithProperty("userPrincipalName", sessionInfo.UserPrincipalName)
                .WithProperty("groupCount", sessionInfo.GroupMembership?.Count)
                .LogInformation("Registering with the system service hub");
            // Cancelled by the stopping token, unlike the other sends in this class, which pass no
            // token.
            await _hub.SendAsync("RegisterAsync", sessionInfo, stoppingToken);
        }
    }

    /// <summary>
    /// An event handler, so it must be async void; the send is wrapped so that its failure is
    /// logged instead of escaping the async void method.
    /// </summary>
    private async void OnGroupMembershipChangedAsync(object? sender, UserServiceSessionInfo session)
    {
        _logger
            .WithProperty("groupCount", session.GroupMembership.Count)
            .LogInformation("Reporting group membership updates to the system service");
        try
        {
            await _hub.SendAsync("UpdateUserSession", session);
        }
        catch (Exception e)
        {
            _logger.LogInformation(e, "Failed to report group membership updates to the system service");
        }
    }

    /// <summary>
    /// Returns at once so the hub is not held while the job prints; PrintAsync runs on the thread
    /// pool with no cancellation, and its task is discarded.
    /// </summary>
    private Task OnPrintJobAsync(ManagedJob job)
    {
        using var logScope = _logger
            .WithProperty("job", job.Id.ToString())
            .WithProperty("printer", job.Id.PrinterId.ToString())
            .BeginScope();
        _logger
            .WithUserJobDetails(job)
            .LogInformation("Received print job notification from system service hub");
        _ = Task.Run(async () =>
        {
            // _hub.ConnectionId is read when the task runs, not when the notification arrived.
            await _printService.PrintAsync(job, _hub.ConnectionId, CancellationToken.None);
        });

        return Task.CompletedTask;
    }

    /// <summary>
    /// These hub handlers do not use _hub; each one only wraps its arguments in an event object for
    /// the event source.
    /// </summary>
    private void OnInstallStatusChanged(ManagedPrinterInstall install, PrinterAddStatusEvent statusEvent)
    {
        _systemServiceEvents.NotifyInstallStatusChanged(new PrinterInstallStatusEvent
        {
            Install = install,
            Status = statusEvent
        });
    }

    private void OnInstallLogEvent(ManagedPrinterInstall install, PrinterInstallLogEntry entry)
    {
        _systemServiceEvents.NotifyLogEvent(new PrinterInstallLogEvent
        {
            Install = install,
            Entry = entry
        });
    }

    private void OnPrinterInstalledEvent(ManagedPrinterInstall install)
    {
        _systemServiceEvents.NotifyPrinterInstalled(new PrinterInstalledEvent
        {
            VpsxIppUrl = install.VpsxIppUrl,
            Printer = install.Printer
        });
    }

    /// <summary>
    /// Uses the same event type as an install, and only the Notify method called tells the two
    /// apart.
    /// </summary>
    private void OnPrinterUninstalledEvent(ManagedPrinterInstall uninstall)
    {
        _systemServiceEvents.NotifyPrinterUninstalled(new PrinterInstalledEvent
        {
            VpsxIppUrl = uninstall.VpsxIppUrl,
            Printer = uninstall.Printer
        });
    }

    /// <summary>
    /// Only the reason is forwarded to listeners.
    /// </summary>
    private void OnSessionChanged(SessionChange session)
    {
        _systemServiceEvents.NotifySessionChanged(new SessionChangedEvent {
            Reason = session.Reason
        });
    }

    private async Task OnShutdownAsync()
    {
        _logger.LogInformation("Stopping application due to shutdown request from the system service");
        await _shutdownService.StartShutdownAsync();
    }

    private async Task OnLogoutAsync()
    {
        // Clear the stored authentication ticket, which will cause the UI to show as not authenticated.
        // This path will occur if the user is logged out remotely, or if the login token is otherwise
        // somehow invalidated or expired.
        _logger.LogInformation("Received logout request");
        var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        // The ticket is cleared only when one exists and is authenticated, so a repeated logout
        // request with no signed-in user does nothing.
        if (ticket?.Principal.Identity?.IsAuthenticated == true)
        {
            await _authenticationStateProvider.ClearAuthenticationTicketAsync();
        }
    }

    /// <summary>
    /// Async void event handler; every failure, including the awaited state and session lookup,
    /// is caught and logged here.
    /// </summary>
    private async void AuthStateChangedAsync(Task<AuthenticationState> task)
    {
        try
        {
            var state = await task;
            var sessionInfo = await _sessionInfoProvider.GetSessionInfoAsync();
            // An authenticated user is reported as a login with the gateway subject and time,
            // while anything else, including a missing identity, is reported as a logoff.
            if (state.User.Identity is { IsAuthenticated: true })
            {
                _logger.LogTrace("Reporting user login to the system service");
                sessionInfo.GatewaySubject = await _gatewayInteraction.GetUserClaimAsync("sub");
                // DateTimeOffset.DateTime yields a DateTime whose Kind is Unspecified but whose
                // clock value is UTC, because GetUtcNow has a zero offset.
                sessionInfo.GatewayLoginTime = _timeProvider.GetUtcNow().DateTime;
                await _hub.SendAsync("UserLoginAsync", sessionInfo);
                _logger.LogDebug("Reported user login to the system service");
            }
            else
            {
                _logger.LogTrace("Reporting user logoff to the system service");
                sessionInfo.GatewayLogoffTime = _timeProvider.GetUtcNow().DateTime;
                await _hub.SendAsync("UserLogoffAsync", sessionInfo);
                _logger.LogDebug("Reported user logoff to the system service");
            }
        }
        catch (Exception e)
        {
            _logger.LogInformation(e, "Failed to report authentication state change to the system service");
        }
    }
}

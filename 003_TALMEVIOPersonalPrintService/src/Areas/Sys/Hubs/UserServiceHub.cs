/*
 * Implements a SignalR hub that user-session clients call over the default authorization policy.
 * It registers and updates their sessions in a shared tracker and reports login and logoff events
 * to the Gateway. Register and update calls only change the tracker. Login, logoff and disconnect
 * also build a login-event record and post it when the service is Gateway-registered and the
 * session has a Gateway subject. Each call hands the stored session object back into
 * ReportUserLoginAsync, so times filled in there persist for later reports on the same session.
 */
using TALMEVIO.Gateway.API.Models.Logins;
using TALMEVIO.Http;
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.Logging.Structured;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;

/// <summary>
/// Hub for managing user service session information.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="UserServiceHub"/> class.
/// </remarks>
[Authorize("defaultPolicy")]
public class UserServiceHub(IUserServiceTracker tracker, ISystemServiceGatewayInteraction gatewayInteraction , ISystemGatewayClient gatewayClient,
                            ILogger<UserServiceHub> logger, TimeProvider timeProvider) : Hub<IUserServiceClient>
{

    private readonly IUserServiceTracker          _tracker             = tracker;
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction  = gatewayInteraction;
    private readonly ISystemGatewayClient           _gatewayClient       = gatewayClient;
    private readonly ILogger<UserServiceHub>      _logger              = logger;
    private readonly TimeProvider                 _timeProvider        = timeProvider;

    /// <summary>
    /// Updates the session information for an existing user session.
    /// </summary>
    /// <remarks>This method is typically used by connected clients to notify the server of changes to their
    /// session state. Only updates to existing sessions are processed; if the specified session does not exist, the
    /// method has no effect.</remarks>
    /// <param name="session">The updated user service session information to apply. The session object must include a valid session
    /// identifier that corresponds to an existing session.</param>
    public void UpdateUserSession(UserServiceSessionInfo session)
    {
        // The update applies only to sessions already in the tracker, so a client must register
        // before its updates take effect; unknown session ids are silently ignored.
        _logger.WithProperty("sessionId", session.SessionId)
               .LogInformation("Received request to update user service session information");

        if (_tracker.TryGetSession(session.SessionId, out _))
        {
            _tracker.RegisterOrUpdate(Context, session);
        }
    }

    /// <summary>
    /// Registers a user service session with the hub and adds it to the SignalR group named after the session identifier.
    /// </summary>
    /// <param name="session">Represents the user service session information to be registered.</param>
    public async Task RegisterAsync(UserServiceSessionInfo session)
    {   

        // Do not allow insecure connections
        if (Context.GetHttpContext()?.Request.IsHttps == false)
        {
            // Abort closes the caller's connection, and the return skips registration, so the
            // session is never tracked.
            _logger.LogError("Aborting insecure connection attempt");
            Context.Abort();
            return;
        }

        // The scope attaches these session properties to every log entry written during
        // registration and is disposed in the finally block.
        var logScope = _logger.WithProperty("sessionId", session.SessionId)
                                    .WithProperty("user", session.UserName)
                                    .WithProperty("domainUser", session.DomainUser)
                                    .WithProperty("upn", session.UserPrincipalName)
                                    .WithProperty("groupCount", session.GroupMembership?.Count ?? 0)
                                    .WithProperty("gatewaySubject", session.GatewaySubject)
                                    .BeginScope();
        try
        {
            _logger.LogInformation("Registering user service connection");

            // Checking the trace level first avoids attaching the group list unless trace logging
            // is on.
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Trace) && session.GroupMembership is not null && session.GroupMembership.Count > 0)
            {
                _logger.WithProperty("groups", session.GroupMembership)
                       .LogTrace("Received group membership in user connection");
            }

            // The tracker stamps the current connection id onto the session, so a reconnect under
            // the same session id moves the session to the new connection.
            _tracker.RegisterOrUpdate(Context, session);

            // Joining a group named by the session id lets server code address the session's
            // connection by that id.
            await Groups.AddToGroupAsync(Context.ConnectionId, session.SessionId);
        }
        finally
        {
            logScope?.Dispose();
        }
    }
    
    public async Task UserLoginAsync(UserServiceSessionInfo session)
    {
        var logScope = _logger.WithProperty("sessionId", session.SessionId)
                                    .WithProperty("user", session.UserName)
                                    .WithProperty("domainUser", session.DomainUser)
                                    .WithProperty("upn", session.UserPrincipalName)
                                    .WithProperty("groupCount", session.GroupMembership?.Count ?? 0)
                                    .WithProperty("gatewaySubject", session.GatewaySubject)
                                    .BeginScope();
        try
        {
            _logger.LogInformation("User logged in");

            // Clearing the incoming value matters when the session is new, because the tracker
            // then stores this very object.
            session.GatewayLogoffTime = null;
            
            var sessionInfo = _tracker.RegisterOrUpdate(Context, session);
            // For an existing session, the tracker copies a logoff time only when it is non-null.
            // A logoff time left from an earlier logoff would survive the update, so it is cleared
            // here on the stored object.
            sessionInfo.GatewayLogoffTime = null;
            // Copied even when null, unlike the tracker's merge. A null value is then replaced by
            // the current time in ReportUserLoginAsync.
            sessionInfo.GatewayLoginTime = session.GatewayLoginTime;

            await ReportUserLoginAsync(sessionInfo);
        }
        finally
        {
            logScope?.Dispose();
        }
    }
    
    public async Task UserLogoffAsync(UserServiceSessionInfo session)
    {
        var logScope = _logger.WithProperty("sessionId", session.SessionId)
                                    .WithProperty("user", session.UserName)
                                    .WithProperty("domainUser", session.DomainUser)
                                    .WithProperty("upn", session.UserPrincipalName)
                                    .WithProperty("groupCount", session.GroupMembership?.Count ?? 0)
                                    .WithProperty("gatewaySubject", session.GatewaySubject)
                                    .BeginScope();
        try
        {
            _logger.LogInformation("User logged off");
            
            // Without a client-supplied time, the logoff is stamped with the current UTC time.
            // Being non-null, it is merged onto the stored session and becomes the report's
            // EndTime.
            var logoffTimeUtc = session.GatewayLogoffTime ?? _timeProvider.GetUtcNow().DateTime;
            session.GatewayLogoffTime = logoffTimeUtc;
            
            var sessionInfo = _tracker.RegisterOrUpdate(Context, session);

            await ReportUserLoginAsync(sessionInfo);
        }
        finally
        {
            logScope?.Dispose();
        }
    }
    
    
    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        // A disconnect ends the session in the tracker.
        await base.OnDisconnectedAsync(exception);

        _logger.LogInformation(exception, "Connection closed");

        // Unregister finds the session by this connection id and removes it; it returns null if no
        // session used this connection.
        var sessionInfo = _tracker.Unregister(Context);
        // Nothing is reported when there is no Gateway subject or a logoff was already recorded,
        // which prevents a second logoff report after UserLogoffAsync.
        if (sessionInfo is null || string.IsNullOrEmpty(sessionInfo.GatewaySubject) || sessionInfo.GatewayLogoffTime is not null)
            return;
        
        // A connection that drops without an explicit logoff is reported as logged off at
        // disconnect time.
        var logoffTimeUtc = _timeProvider.GetUtcNow().DateTime;
        sessionInfo.GatewayLogoffTime = logoffTimeUtc;

        await ReportUserLoginAsync(sessionInfo);
    }

    private async Task ReportUserLoginAsync(UserServiceSessionInfo sessionInfo)
    {
        try
        {
            // Unregistered services skip reporting entirely, with no log entry.
            var isRegistered = await _gatewayInteraction.IsRegisteredAsync();
            if (!isRegistered) return;
            
            if (string.IsNullOrEmpty(sessionInfo.GatewaySubject))
            {
                _logger.LogDebug("Cannot report user login / logoff event without a valid Gateway subject");
                return;
            }

            // The defaulted login time is written back to the session. For example, a login
            // reported at 10:00 with no time stores StartTime 10:00, and a later logoff at 11:00
            // posts StartTime 10:00 with EndTime 11:00.
            var loginTimeUtc = sessionInfo.GatewayLoginTime ?? _timeProvider.GetUtcNow().DateTime;
            sessionInfo.GatewayLoginTime = loginTimeUtc;
            
            using var scope = _logger.WithProperty("gatewaySubject", sessionInfo.GatewaySubject)
                                     .WithProperty("loginTime", sessionInfo.GatewayLoginTime)
                                     .WithProperty("logoffTime", sessionInfo.GatewayLogoffTime)
                                     .BeginScope();
            
            _logger.LogTrace("Reporting user login / logoff event to the Gateway");
            
            // EndTime is null for a login report and set for a logoff report; both use the same
            // endpoint.
            var loginEvent = new DeviceLoginUser
            {
                StartTime   = sessionInfo.GatewayLoginTime.Value,
                EndTime     = sessionInfo.GatewayLogoffTime,
                User        = new UserLogin
                {
                    Subject = sessionInfo.GatewaySubject
                }
            };
            
            await _gatewayClient.PostObjectAsync(path: "/api/logins/device/user", value: loginEvent);
            
            _logger.LogInformation("User login / logoff event reported to the Gateway");
        }
        catch (Exception e)
        {
            // Failures are logged and swallowed, so Gateway problems never fail the hub call or
            // the disconnect handling.
            _logger.LogError(e, "Failed to report user login / logoff event to the Gateway");
        }
    }
}

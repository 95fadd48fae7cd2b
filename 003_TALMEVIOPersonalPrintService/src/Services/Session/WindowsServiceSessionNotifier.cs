/*
 * Passes a Windows session change on to the user service instance connected for that session. The
 * numeric session id is turned into an invariant-culture string to look up the tracked session.
 * The change is then sent over SignalR to that session's connection only. A missing session or a
 * failed send is logged and not thrown.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.AspNetCore.SignalR;
using System.Globalization;
using System.Runtime.Versioning;
using System.ServiceProcess;

namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    [SupportedOSPlatform( "windows" )]
    public class WindowsServiceSessionNotifier : IWindowsServiceSessionNotifier
    {
        private readonly IHubContext<UserServiceHub, IUserServiceClient> _userServiceHub;
        private readonly IUserServiceTracker _userServiceTracker;
        private readonly ILogger<WindowsServiceSessionNotifier> _logger;

        public WindowsServiceSessionNotifier( IHubContext<UserServiceHub, IUserServiceClient> userServiceHub, IUserServiceTracker userServiceTracker, ILogger<WindowsServiceSessionNotifier> logger )
        {
            _userServiceHub = userServiceHub;
            _userServiceTracker = userServiceTracker;
            _logger = logger;
        }

        public async Task NotifySessionChangedAsync( SessionChangeDescription changeDescription )
        {
            // Invariant culture keeps the lookup key from changing with the current culture's
            // number formatting.
            var sessionId = changeDescription.SessionId.ToString( CultureInfo.InvariantCulture );
            using var logScope = _logger.WithProperty( "sessionId", sessionId )
                                        .WithProperty( "sessionChangeReason", changeDescription.Reason )
                                        .BeginScope();

            // Without a tracked session there is no connection to send to, so the notification is
            // dropped.
            if (!_userServiceTracker.TryGetSession( sessionId, out var session ))
            {
                _logger.LogError( "No user service instance currently active for session - Cannot send session change notification" );
                return;
            }

            // Send errors are caught and logged, so a failing client connection does not propagate
            // out of the notification call.
            try
            {
                await _userServiceHub.Clients.Client( session.ConnectionId ).SessionChangedAsync( new SessionChange
                {
                    Reason = changeDescription.Reason,
                    SessionId = changeDescription.SessionId
                } );
                _logger.LogTrace( "Session change notification sent successfully" );
            }
            catch (Exception ex)
            {
                _logger.LogError( ex, "Failed to send session change notification" );
            }
        }
    }
}

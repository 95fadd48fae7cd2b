using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.AspNetCore.SignalR;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs
{
    /// <summary>
    ///     Represents the local SignalR Client interface that allows the System service
    ///     to send notifications to the User Service
    /// </summary>
    public interface IUserServiceClient {
        /// <summary>
        ///     Notifies the User Service that a (local) job has been spooled    
        /// </summary>
        /// <param name="job">The job that was spooled</param>
        /// <returns>A task to track completion of the operation</returns>
        Task PrintJobAsync(ManagedJob job);

        /// <summary>
        ///     Notifies the User Service that the status of the specified install has changed
        /// </summary>
        /// <param name="install">The printer install</param>
        /// <param name="status">The current status of the install</param>
        /// <returns>A task to track completion of the operation</returns>
        Task InstallStatusChangedAsync(ManagedPrinterInstall install, PrinterAddStatusEvent status);

        /// <summary>
        ///     Notifies the User Service that a log entry has been logged for a specified
        ///     printer install
        /// </summary>
        /// <param name="install">The printer install</param>
        /// <param name="entry">The install log activity</param>
        /// <returns>A task to track completion of the operation</returns>
        Task InstallLogEventAsync(ManagedPrinterInstall install, PrinterInstallLogEntry entry);

        /// <summary>
        ///     Notifies the User Service that the install has completed and we're now to the
        ///     point where we tell Windows to install the printer queue.
        /// </summary>
        /// <param name="install">The printer install</param>
        /// <returns>Task to track the completion of the operation</returns>
        Task InstallCompleteAsync(ManagedPrinterInstall install);

        /// <summary>
        ///     Notifies the User Service that the uninstall has completed and we're now to the
        ///     point where we tell Windows to remove the printer queue.
        /// </summary>
        /// <param name="uninstall">The printer uninstall</param>
        /// <returns>Task to track the completion of the operation</returns>
        Task UninstallCompleteAsync(ManagedPrinterInstall uninstall);

        /// <summary>
        ///  Notifies the User Service that there was a session change
        /// </summary>
        /// <param name="session">The session change data</param>
        /// <returns>Task to track the completion of the operation</returns>
        Task SessionChangedAsync(SessionChange session);

        /// <summary>
        ///  Instructs the User Service to shut down
        /// </summary>
        /// <returns>Task to track the completion of the operation</returns>
        Task ShutdownAsync();

        /// <summary>
        ///  Instructs the User Service to log off
        /// </summary>
        /// <returns>Task to track the completion of the operation</returns>
        Task LogoutAsync();
    }
    /// <summary>
    ///     Represents a service that can track the various User Service instances using
    ///     the SignalR service
    /// </summary>
    public interface IUserServiceTracker {
        /// <summary>
        ///     Registers the specified session as a user service, or if already
        ///     registered, updates the details recorded for the session.
        /// </summary>
        /// <param name="caller">The local SignalR caller</param>
        /// <param name="session">The local user session</param>
        /// <returns>The updated locally known session information</returns>
        UserServiceSessionInfo RegisterOrUpdate(HubCallerContext caller,
                                                UserServiceSessionInfo session);

        /// <summary>
        ///     Unregisters the service session corresponding with the specified caller
        /// </summary>
        /// <param name="caller">The local caller to disconnect</param>
        /// <returns>The former local session information, or <c>null</c> if non-existent</returns>
        UserServiceSessionInfo? Unregister(HubCallerContext caller);

        /// <summary>
        ///     Attempts to retrieve the session corresponding to the given session ID
        /// </summary>
        /// <param name="sessionId">The session ID to lookup</param>
        /// <param name="session">Upon success, the discovered session</param>
        /// <returns><c>true</c> if we have the specified session</returns>
        /// <remarks>
        ///     Note that this is probably the session ID we got from the user session
        ///     change notification; there's no guarantee it's still valid/active.  For
        ///     validity checks, see <see cref="IsConnectionIdStillValid"/>.
        /// </remarks>
        bool TryGetSession(string sessionId,
                           out UserServiceSessionInfo? session);

        /// <summary>
        ///     Determines if there is still a live connection to the specified SignalR connection
        ///     id
        /// </summary>
        /// <param name="connectionId">The SignalR connection id to check</param>
        /// <returns><c>true</c> if the connection is still valid, <c>false</c> otherwise</returns>
        bool IsConnectionIdStillValid(string connectionId);
    }
}

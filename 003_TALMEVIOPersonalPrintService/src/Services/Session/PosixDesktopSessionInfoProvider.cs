using TALMEVIO.PersonalPrint.Service.Models.Sys;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    /// <summary>
    /// Provides the session info for a POSIX-style user service, which only serves one session at a time.
    /// </summary>
    [SupportedOSPlatform( "linux" )]
    [SupportedOSPlatform( "osx" )]
    public class PosixDesktopSessionInfoProvider : IDesktopSessionInfoProvider
    {
        /// <summary>
        /// Returns the session info for the current user of the environment.
        /// </summary>
        /// <returns>The session info, using the current user name for both the user name and the session id.</returns>
        public Task<UserServiceSessionInfo> GetSessionInfoAsync()
        {
            // Only one session is served, so the user name doubles as the session id.
            return Task.FromResult( new UserServiceSessionInfo
            {
                UserName = Environment.UserName,
                SessionId = Environment.UserName,
            } );
        }
    }
}

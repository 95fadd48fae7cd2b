namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Outcome of starting the user service in one desktop session.
    /// </summary>
    public class UserServiceStartInfo
    {
        public UserServiceStartInfo()
        {
        }

        public UserServiceStartInfo(int sessionId, string user, UserServiceStartState state, int processId, string? errorMessage = null)
        {
            SessionId = sessionId;
            User = user;
            State = state;
            ProcessId = processId;
            ErrorMessage = errorMessage;
        }

        public int SessionId { get; set; }

        /// <summary>
        /// DOMAIN\user of the session.
        /// </summary>
        public string User { get; set; }

        public UserServiceStartState State { get; set; }

        /// <summary>
        /// Process of the user service, or 0 when it failed to start.
        /// </summary>
        public int ProcessId { get; set; }

        public string? ErrorMessage { get; set; }
    }
}

namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// A user service connected to the system service hub: its desktop session, its user and the
    /// user's Gateway login.
    /// </summary>
    public class UserServiceSessionInfo
    {
        /// <summary>
        /// SignalR connection of the user service on the system service hub.
        /// </summary>
        public string ConnectionId { get; set; }

        /// <summary>
        /// Desktop session (the Windows session number, or the user name elsewhere).
        /// </summary>
        public string SessionId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// DOMAIN\user
        /// </summary>
        public string DomainUser { get; set; }

        public string? UserPrincipalName { get; set; }

        public List<string>? GroupMembership { get; set; }

        /// <summary>
        /// Subject of the user's Gateway login, when logged in.
        /// </summary>
        public string? GatewaySubject { get; set; }

        public DateTime? GatewayLoginTime { get; set; }

        public DateTime? GatewayLogoffTime { get; set; }
    }
}

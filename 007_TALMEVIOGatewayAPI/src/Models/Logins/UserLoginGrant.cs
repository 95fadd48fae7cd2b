namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// A grant given to a client for a logged-in user.
    /// </summary>
    public class UserLoginGrant
    {
        /// <summary>
        /// Subject of the user
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Client the grant was given to
        /// </summary>
        public string ClientId { get; set; }
    }
}

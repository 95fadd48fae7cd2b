namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// A directory user as shown to the user: the login id with display name and email.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Login id of the user
        /// </summary>
        public string LoginId { get; set; }

        /// <summary>
        /// Display name of the user
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Email address of the user
        /// </summary>
        public string Email { get; set; }
    }
}

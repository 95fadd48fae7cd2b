namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// A user object of the directory services.
    /// </summary>
    public class DirectoryServicesUser
    {
        /// <summary>
        /// Login name of the user
        /// </summary>
        public string Name { get; set; }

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

namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// A user that has logged in, known by its subject.
    /// </summary>
    public class UserLogin
    {
        /// <summary>
        /// Subject (sub claim) of the user
        /// </summary>
        public string Subject { get; set; }
    }
}

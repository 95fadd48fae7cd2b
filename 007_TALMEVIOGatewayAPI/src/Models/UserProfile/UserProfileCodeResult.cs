namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents the result of generating a user code.
    /// </summary>
    public class UserProfileCodeResult
    {
        /// <summary>
        /// New User Code
        /// </summary>
        public string Code { get; set; }
    }
}

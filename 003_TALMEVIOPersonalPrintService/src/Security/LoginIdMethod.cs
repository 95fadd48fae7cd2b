namespace TALMEVIO.PersonalPrint.Service.Security
{
    /// <summary>
    /// One configured login id method: which method runs, and the settings passed to it.
    /// </summary>
    public class LoginIdMethod
    {
        public LoginIdMethodType Method { get; set; }

        /// <summary>
        /// Method-specific settings, handed to the method as they are configured.
        /// </summary>
        public Dictionary<string, string> Config { get; set; } = new();
    }
}

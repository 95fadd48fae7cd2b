namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Outcome of ensuring a user service runs in every desktop session.
    /// </summary>
    public class UserServiceStartResult
    {
        public List<UserServiceStartInfo> Sessions { get; set; } = new();

        /// <summary>
        /// Null when every session has a running user service.
        /// </summary>
        public string? ErrorMessage { get; set; }
    }
}

using System;

namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// A user login at a device: who and when.
    /// </summary>
    public class DeviceLoginUser
    {
        /// <summary>
        /// Start of the login
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of the login; null while the user is logged in
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// The user
        /// </summary>
        public UserLogin User { get; set; }
    }
}

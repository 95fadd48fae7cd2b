using System;

namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// A device a user has logged in at.
    /// </summary>
    public class UserLoginDevice
    {
        /// <summary>
        /// The device
        /// </summary>
        public DeviceLogin Device { get; set; }

        /// <summary>
        /// Start of the login
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of the login; null while the user is logged in
        /// </summary>
        public DateTime? EndTime { get; set; }
    }
}

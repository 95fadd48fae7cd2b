namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// A device that users log in at, known by its subject.
    /// </summary>
    public class DeviceLogin
    {
        /// <summary>
        /// Subject of the device
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Name of the device
        /// </summary>
        public string Name { get; set; }
    }
}

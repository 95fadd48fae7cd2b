namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// Specifies object types that can be queried for in the directory services
    /// </summary>
    public enum DirectoryServicesObjectType
    {
        /// <summary>
        /// User
        /// </summary>
        User,

        /// <summary>
        /// Group
        /// </summary>
        Group,

        /// <summary>
        /// Device
        /// </summary>
        Device
    }
}

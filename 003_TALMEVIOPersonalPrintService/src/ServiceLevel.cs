namespace TALMEVIO.PersonalPrint.Service
{
    /// <summary>
    /// Indicates the running level of this service
    /// </summary>
    public enum ServiceLevel
    {
        /// <summary>
        /// Running as the local system (i.e. normal system service, LocalSystem account)
        /// </summary>
        System,
        /// <summary>
        /// Running as a regular, interactive user (i.e. normal user service)
        /// </summary>
        User,
        /// <summary>
        /// Running as an unknown user - either LocalService or some user service user account
        /// </summary>
        Unknown,
    }
}

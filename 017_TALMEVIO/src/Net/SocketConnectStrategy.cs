namespace TALMEVIO.Net
{
    // See https://datatracker.ietf.org/doc/html/rfc8305 for Happy Eyeballs reference.
    public enum SocketConnectStrategy
    {
        /// <summary>
        /// FirstIpOnly tries a single resolved address. HappyEyeballs races connection attempts
        /// across addresses.
        /// </summary>
        FirstIpOnly,
        HappyEyeballs,
        /// <summary>
        /// Same as FirstIpOnly: no race, only the first chosen address is tried.
        /// </summary>
        BasicSerial = FirstIpOnly
    }
}

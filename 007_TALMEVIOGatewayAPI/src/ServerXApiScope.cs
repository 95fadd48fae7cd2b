namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Serverx scopes
    /// </summary>
    public static class ServerXApiResource
    {
        /// <summary>
        /// Client api resource for serverX.
        /// </summary>
        public const string ServerXPrefix = "vsvx:";

        /// <summary>
        /// Serverx SOAP resource
        /// </summary>
        public const string Soap = ServerXPrefix + "soap";
    }

    /// <summary>
    /// SOAP bindings.
    /// </summary>
    public static class ServerXApiScope
    {
        /// <summary>
        /// Soap bindings
        /// </summary>
        public const string Logon = ServerXApiResource.Soap + ":logon";
    }
}

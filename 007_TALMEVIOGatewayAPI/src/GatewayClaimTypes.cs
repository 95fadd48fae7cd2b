namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Provide constants for gateway custom claims.
    /// </summary>
    public static class GatewayClaimTypes
    {
        /// <summary>
        /// The authentication flags claim.
        /// </summary>
        public const string AuthenticationFlags = "af";

        /// <summary>
        /// The device ID claim.
        /// </summary>
        public const string DeviceId = "client_device";
    }
}

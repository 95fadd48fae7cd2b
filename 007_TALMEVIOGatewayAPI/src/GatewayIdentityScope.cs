namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Provides constants for gateway OpenId and OAuth scopes.
    /// </summary>
    public static class GatewayIdentityScope
    {
        /// <summary>
        /// The Identity Scope that allows access to the UserInfo Directory services endpoint.
        /// </summary>
        public const string UserInfoDirectory = "gw:userInfo:directory";

        /// <summary>
        /// Indicates that the client application is a web server that uses the server-side web application flow, defined in the
        /// OAuth 2.0 Authorization Framework, which is presumed to have been authenticated by AWMS.
        /// </summary>
        public const string ServerXAppAuthorization = "vsvx:app:auth";

        /// <summary>
        /// The role scope.
        /// </summary>
        public const string Role = "role";
    }
}

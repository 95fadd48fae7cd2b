namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Provides constants for OAuth 2.0 specific error codes.
    /// </summary>
    /// <see cref="GatewayErrorCode"/>
    /// <remarks>
    /// In order for an error response to be defined as an error response, the field "error" must exist on the
    /// response object even if the error object field "code" and "message" are defined.
    /// </remarks>
    public static class GatewayError
    {
        /// <summary>
        /// The request is missing a required parameter, includes an invalid parameter value,
        /// includes a parameter more than once, or is otherwise malformed.
        /// </summary>
        /// <seealso cref="GatewayErrorCode.RequiredFieldMissing"/>
        /// <seealso cref="GatewayErrorCode.InvalidFieldValue"/>
        public const string InvalidRequest = "invalidRequest";

        /// <summary>
        /// The resource owner or authorization server denied the request.
        /// </summary>
        /// <seealso cref="GatewayErrorCode.AudienceValidationFailed"/>
        /// <seealso cref="GatewayErrorCode.ClaimMissing"/>
        /// <seealso cref="GatewayErrorCode.NoMatchingDirectoryObject"/>
        public const string AccessDenied = "accessDenied";

        /// <summary>
        /// The authorization server encountered an unexpected condition that prevented it from fulfilling
        /// the request. (This error code is needed because a 500 Internal Server.
        /// </summary>
        /// <seealso cref="GatewayErrorCode.InvalidDatabaseConfiguration"/>
        /// <seealso cref="GatewayErrorCode.InvalidGatewayConfiguration"/>
        /// <seealso cref="GatewayErrorCode.InvalidSmtpServerConfiguration"/>
        /// <seealso cref="GatewayErrorCode.InvalidDirectoryServicesConfiguration"/>
        /// <seealso cref="GatewayErrorCode.InvalidLoggingConfiguration"/>
        /// <seealso cref="GatewayErrorCode.InvalidPrintServerConfiguration"/>
        /// <seealso cref="GatewayErrorCode.NotificationFailed"/>
        /// <seealso cref="GatewayErrorCode.MonitoredEventProcessingFailed"/>
        /// <seealso cref="GatewayErrorCode.DatabaseGenericError"/>
        /// <seealso cref="GatewayErrorCode.DatabaseDeleteError"/>
        /// <seealso cref="GatewayErrorCode.DatabaseInsertError"/>
        /// <seealso cref="GatewayErrorCode.DatabaseUpdateError"/>
        /// <seealso cref="GatewayErrorCode.DatabaseQueryError"/>
        /// <seealso cref="GatewayErrorCode.DatabaseConfigurationError"/>
        public const string ServerError = "serverError";

        /// <summary>
        /// The authorization server is currently unable to handle the request due to a temporary overloading
        /// or maintenance of the server.(This error code is needed because a 503 Service.
        /// </summary>
        public const string RemoteServiceError = "remoteServiceError";

        /// <summary>
        /// An entity is requested that does not exist in the system. You can also use 404 as an alternative,
        /// but using an error response is preferred.
        /// </summary>
        /// <seealso cref="GatewayErrorCode.NodeNotFoundError"/>
        /// <seealso cref="GatewayErrorCode.NoPrintersSpecified"/>
        /// <seealso cref="GatewayErrorCode.NoBrokersForNetwork"/>
        /// <seealso cref="GatewayErrorCode.UserNotFound"/>
        /// <seealso cref="GatewayErrorCode.TemplateNotFound"/>
        /// <seealso cref="GatewayErrorCode.MissionControlNotRegistered"/>
        public const string NotFound = "notFound";

        /// <summary>
        /// The requested operation cannot be completed at this time. Implementations must provide a 429
        /// response when they cannot respond to a request because they are busy providing results for other
        /// tasks (e.g. requests). The Retry-After header indicates how long to wait before retrying.
        /// </summary>
        public const string Busy = "busy";

        /// <summary>
        /// The requested operation is not supported by the server.
        /// </summary>
        public const string NotSupported = "notSupported";

        /// <summary>
        /// The current client does not have a license for the resource.
        /// </summary>
        public const string NotLicensed = "notLicensed";

        /// <summary>
        /// This operation cannot be performed by any user. It is recommended to use "access_denied".
        /// </summary>
        public const string Forbidden = "forbidden";
    }
}

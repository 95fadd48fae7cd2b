namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Provides constants providing specific reason for errors.
    /// </summary>
    /// <see cref="GatewayError"/>
    public static class GatewayErrorCode
    {
        /// <summary>
        /// The client attempted to access an Authorization Endpoint using a non-HTTPS request.
        /// </summary>
        public const string HttpsRequired = "httpsRequired";

        /// <summary>
        /// The authorization code is invalid, expired or has already been consumed.
        /// </summary>
        public const string InvalidAuthorizationCode = "invalidAuthorizationCode";

        /// <summary>
        /// The registered redirect URIs are invalid.
        /// </summary>
        public const string InvalidRedirectUris = "invalidRedirectUris";

        /// <summary>
        /// A given URI in the request is invalid.
        /// </summary>
        public const string InvalidUri = "invalidUri";

        /// <summary>
        /// A given ID is invalid.
        /// </summary>
        public const string InvalidId = "invalidId";

        /// <summary>
        /// The client ID is invalid.
        /// </summary>
        public const string InvalidClientId = "invalidClientId";

        /// <summary>
        /// The client type is invalid.
        /// </summary>
        public const string InvalidClientType = "invalidClientType";

        /// <summary>
        /// The scope is invalid.
        /// </summary>
        public const string InvalidScope = "invalidScope";

        /// <summary>
        /// A given Job ID is invalid.
        /// </summary>
        public const string InvalidJob = "invalidJob";

        /// <summary>
        /// The notification type is invalid.
        /// </summary>
        public const string InvalidNotificationType = "invalidNotificationType";

        /// <summary>
        /// The notification data is invalid.
        /// </summary>
        public const string InvalidNotificationData = "invalidNotificationData";

        /// <summary>
        /// A required field was missing.
        /// </summary>
        public const string RequiredFieldMissing = "requiredFieldMissing";

        /// <summary>
        /// A provided value in a field is invalid.
        /// </summary>
        public const string InvalidFieldValue = "invalidFieldValue";

        /// <summary>
        /// A given customer ID is invalid.
        /// </summary>
        public const string InvalidCustomerId = "invalidCustomerId";

        /// <summary>
        /// A given access token is invalid.
        /// </summary>
        public const string InvalidAccessToken = "invalidAccessToken";

        /// <summary>
        /// A discovery request failed.
        /// </summary>
        public const string DiscoveryRequestFailed = "discoveryRequestFailed";

        /// <summary>
        /// A feature is not allowed with a gateway container.
        /// </summary>
        public const string NotAllowWithGatewayContainer = "notAllowedWithGatewayContainer";

        /// <summary>
        /// A failure occurred during a remote challenge.
        /// </summary>
        public const string RemoteServiceChallengeFailure = "remoteServiceChallengeFailure";

        /// <summary>
        /// A communication error with a remote service.
        /// </summary>
        public const string RemoteServiceCommunicationError = "remoteServiceCommunicationError";

        /// <summary>
        /// An initialization error with a remote service occurred.
        /// </summary>
        public const string RemoteServiceInitializationError = "remoteServiceInitializationError";

        /// <summary>
        /// A TLS validation error with a remote service occurred.
        /// </summary>
        public const string RemoteServiceTlsValidationError = "remoteServiceTlsValidationError";

        /// <summary>
        /// An invalid response from a remote service occurred.
        /// </summary>
        public const string RemoteServiceInvalidResponse = "remoteServiceInvalidResponse";

        /// <summary>
        /// An remote operation is not allowed.
        /// </summary>
        public const string RemoteServiceOperationNotAllowed = "remoteServiceOperationNotAllowed";

        /// <summary>
        /// A request contains redacted, invalid values.
        /// </summary>
        public const string RequestContainsRedactedValues = "requestContainsRedactedValues";

        /// <summary>
        /// A value in the database configuration is invalid.
        /// </summary>
        public const string InvalidDatabaseConfiguration = "invalidDatabaseConfiguration";

        /// <summary>
        /// A value in the gateway configuration is invalid.
        /// </summary>
        public const string InvalidGatewayConfiguration = "invalidGatewayConfiguration";

        /// <summary>
        /// A value in the print server configuration is invalid.
        /// </summary>
        public const string InvalidPrintServerConfiguration = "invalidPrintServerConfiguration";

        /// <summary>
        /// A value in the SMTP server configuration is invalid.
        /// </summary>
        public const string InvalidSmtpServerConfiguration = "invalidSmtpServerConfiguration";

        /// <summary>
        /// A value in the Directory Services configuration is invalid.
        /// </summary>
        public const string InvalidDirectoryServicesConfiguration = "invalidDirectoryServicesConfiguration";

        /// <summary>
        /// A value in the Logging configuration is invalid.
        /// </summary>
        public const string InvalidLoggingConfiguration = "invalidLogConfiguration";

        /// <summary>
        /// No matching security rule was found.
        /// </summary>
        public const string NoExistingSecurityRule = "noExistingSecurityRule";

        /// <summary>
        /// No matching directory object was found.
        /// </summary>
        public const string NoMatchingDirectoryObject = "noMatchingDirectoryObject";

        /// <summary>
        /// Required claim was not found.
        /// </summary>
        public const string ClaimMissing = "claimMissing";

        /// <summary>
        /// The authentication token audience validation failed.
        /// </summary>
        public const string AudienceValidationFailed = "audienceValidationFailed";

        /// <summary>
        /// An error occurred on the Gateway.
        /// </summary>
        public const string DatabaseGenericError = "databaseError";

        /// <summary>
        /// An error occurred while deleting data on the Gateway.
        /// </summary>
        public const string DatabaseDeleteError = "databaseDeleteError";

        /// <summary>
        /// An error occurred while saving data to the Gateway.
        /// </summary>
        public const string DatabaseInsertError = "databaseInsertError";

        /// <summary>
        /// An error occurred while updating data on the Gateway.
        /// </summary>
        public const string DatabaseUpdateError = "databaseUpdateError";

        /// <summary>
        /// An error occurred while querying data to the Gateway.
        /// </summary>
        public const string DatabaseQueryError = "databaseQueryError";

        /// <summary>
        /// An error occurred with the database configuration.
        /// </summary>
        public const string DatabaseConfigurationError = "databaseConfigurationError";

        /// <summary>
        /// The value provided for the log position is invalid.
        /// </summary>
        public const string InvalidLogPosition = "invalidLogPosition";

        /// <summary>
        /// The value provided is not a valid log level.
        /// </summary>
        public const string InvalidMinLogLevel = "invalidMinLogLevel";

        /// <summary>
        /// The value provided for the maximum line count to be returned is invalid.
        /// </summary>
        public const string InvalidMaxCount = "invalidLineCount";

        /// <summary>
        /// The expected log file could not be located.
        /// </summary>
        public const string LogFileNotFound = "logFileNotFound";

        /// <summary>
        /// A log file could not be read due to an error.
        /// The file may be bad or incomplete.
        /// </summary>
        public const string LogFileReadError = "logFileReadError";

        /// <summary>
        /// No node was found with the given identifier.
        /// </summary>
        public const string NodeNotFoundError = "nodeNotFoundError";

        /// <summary>
        /// The given data has expired.
        /// </summary>
        public const string Expired = "expired";

        /// <summary>
        /// The data has already been consumed by another recipient.
        /// This errors is often a result of a race condition of a browser and
        /// backend inadvertently losing network connectivity.
        /// </summary>
        public const string Consumed = "consumed";

        /// <summary>
        /// An operation attempted to measure unsupported code and was rejected.
        /// </summary>
        public const string CodeChangeForbidden = "codeChangeForbidden";

        /// <summary>
        /// A device attempted to self-enroll with the Mission Control server used by the gateway.
        /// </summary>
        public const string SelfEnrollmentForbidden = "selfEnrollmentForbidden";

        /// <summary>
        /// This client is not yet registered with Mission Control.
        /// </summary>
        public const string NotYetRegistered = "notYetRegistered";

        /// <summary>
        /// No printers were specified in the uploaded/provided driver file.
        /// </summary>
        public const string NoPrintersSpecified = "noPrintersSpecified";

        /// <summary>
        /// No brokers were specified in the requested network group.
        /// </summary>
        public const string NoBrokersForNetwork = "noBrokersForNetwork";

        /// <summary>
        /// The provided user name was not allowed.
        /// </summary>
        public const string UsernameNotAllowed = "usernameNotAllowed";

        /// <summary>
        /// No user with the provided criteria was found.
        /// </summary>
        public const string UserNotFound = "userNotFound";

        /// <summary>
        /// The operation was attempted for a local guest user.
        /// </summary>
        public const string LocalGuestUser = "localGuestUser";

        /// <summary>
        /// The notification has failed.
        /// </summary>
        public const string NotificationFailed = "notificationFailed";

        /// <summary>
        /// The monitored event processing has failed.
        /// </summary>
        public const string MonitoredEventProcessingFailed = "monitoredEventProcessingFailed";

        /// <summary>
        /// The email template is not found.
        /// </summary>
        public const string TemplateNotFound = "templateNotFound";

        /// <summary>
        /// The CSV has missing headers.
        /// </summary>
        public const string ImportBulkCsvMissingHeaders = "csvMissingHeaders";

        /// <summary>
        /// The CSV has issues with users and cards commit.
        /// </summary>
        public const string ImportBulkCsvUsersAndCardCommit = "csvUsersAndCardsCommit";

        /// <summary>
        /// The CSV has issues with Access Control commit.
        /// </summary>
        public const string ImportBulkCsvAccessControlCommit = "csvAccessControlCommit";

        /// <summary>
        /// The CSV has issues with code commit.
        /// </summary>
        public const string ImportBulkCsvCodeCommit = "csvCodeCommit";

        /// <summary>
        /// An authentication/identity error occurred. Required for security reasons; credential errors should be
        /// handled as generic in the UI. (i.e. for incorrect or non-existent username/password, etc.).
        /// </summary>
        public const string IdentityError = "identityError";

        /// <summary>
        /// There is no registered mission control account, only accessible locally.
        /// </summary>
        public const string MissionControlNotRegistered = "missionControlNotRegistered";

        /// <summary>
        /// Directory service query failed.
        /// </summary>
        public const string DirectoryServiceQueryFailed = "directoryServiceQueryFailed";
    }
}

namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Provide constants for gateway API scopes.
    /// </summary>
    public static class GatewayApiScope
    {
        /// <summary>
        /// The 'gw:capabilities' scope, allows getting capabilities.
        /// </summary>
        public const string Capabilities = "gw:capabilities";

        /// <summary>
        /// The 'gw:capabilities:read' scope, allows getting capabilities.
        /// </summary>
        public const string CapabilitiesRead = Capabilities + ":read";

        /// <summary>
        /// The 'gw:capabilities:write' scope, allows changing the capabilities.
        /// </summary>
        public const string CapabilitiesWrite = Capabilities + ":write";

        /// <summary>
        /// The 'gw:ver' scope, allows getting versions.
        /// </summary>
        public const string Version = "gw:ver";

        /// <summary>
        /// The 'gw:client' scope, allows getting access to client information.
        /// </summary>
        public const string Client = "gw:client";

        /// <summary>
        /// The 'gw:client:read' scope, allows read client information.
        /// </summary>
        public const string ClientRead = Client + ":read";

        /// <summary>
        /// The 'gw:client:write' scope, allows changing client information.
        /// </summary>
        public const string ClientWrite = Client + ":write";

        /// <summary>
        /// The 'gw:license' scope, allows access to licensing.
        /// </summary>
        public const string License = "gw:license";

        /// <summary>
        /// The 'gw:license:read' scope, allows read licensing information.
        /// </summary>
        public const string LicenseRead = License + ":read";

        /// <summary>
        /// The 'gw:license:write' scope, allows changing licensing information.
        /// </summary>
        public const string LicenseWrite = License + ":write";

        /// <summary>
        /// The 'gw:license:write:personal' scope, allows personal license operations.
        /// Same as user-assignment, self-assignment, personal-account-creation.
        /// </summary>
        public const string LicenseWritePersonal = License + ":write:personal";

        /// <summary>
        /// The 'gw:client:ppm:sys:write' scope, allows changing ppm information of the system client.
        /// </summary>
        public const string PpmRegistration = Client + ":ppm:sys:write";

        /// <summary>
        /// The 'gw:client:ppm:broker:write' scope, allows changing ppm information of a ppm service client.
        /// </summary>
        public const string PpmBrokerRegister = Client + ":ppm:broker:write";

        /// <summary>
        /// The 'gw:client:ppm:broker:read' scope, allows ppm services to fetch the list of available brokers.
        /// </summary>
        public const string PpmBrokerRead = Client + ":ppm:broker:read";

        /// <summary>
        /// The 'gw:client:vpsx:write' scope, allows changing vpsx information of the system client.
        /// </summary>
        public const string VpsxRegistration = Client + ":vpsx:write";

        /// <summary>
        /// The 'gw:client:mfp:write' scope, allows changing mfp information of a client app.
        /// </summary>
        public const string MfpRegistration = Client + ":mfp:write";

        /// <summary>
        /// The 'gw:client:config' scope, allows getting client's configuration.
        /// </summary>
        public const string ClientConfiguration = Client + ":config";

        /// <summary>
        /// The 'gw:log:read' scope, allows read gateway logs.
        /// </summary>
        public const string LogRead = "gw:log:read";

        /// <summary>
        /// The 'gw:config' scope, allows getting access to gateway's configurations.
        /// </summary>
        public const string Configuration = "gw:config";

        /// <summary>
        /// The 'gw:config:read' scope, allows read configurations.
        /// </summary>
        public const string ConfigurationRead = Configuration + ":read";

        /// <summary>
        /// The 'gw:config:write' scope, allows changing configurations.
        /// </summary>
        public const string ConfigurationWrite = Configuration + ":write";

        /// <summary>
        /// The 'gw:app:config' scope, allows getting access to app configurations.
        /// </summary>
        public const string AppConfiguration = "gw:app:config";

        /// <summary>
        /// The 'gw:app:config:read' scope, allows read app configurations.
        /// </summary>
        public const string AppConfigurationRead = AppConfiguration + ":read";

        /// <summary>
        /// The 'gw:mfpsecure:config' scope, allows getting access to MFP client's configurations.
        /// </summary>
        public const string MfpSecureConfiguration = "gw:mfpsecure:config";

        /// <summary>
        /// The 'gw:mfpsecure:config:read' scope, allows read MFP client's configurations.
        /// </summary>
        public const string MfpSecureConfigurationRead = MfpSecureConfiguration + ":read";

        /// <summary>
        /// The 'gw:mfpsecure:config:write' scope, allows changing MFP client's configurations.
        /// </summary>
        public const string MfpSecureConfigurationWrite = MfpSecureConfiguration + ":write";

        /// <summary>
        /// The 'gw:mfp:usermgmt' scope, allows access to user listsing from external system.
        /// </summary>
        public const string MfpUserManagement = "gw:mfp:usermgmt";

        /// <summary>
        /// The 'gw:mfp:usermgmt:read' scope, allows to read the user listing from external system.
        /// </summary>
        public const string MfpUserManagementRead = MfpUserManagement + ":read";

        /// <summary>
        /// The 'gw:mfp:usermgmt:write' scope, allows to manage users and their authentication capabilities.
        /// </summary>
        public const string MfpUserManagementWrite = MfpUserManagement + ":write";

        /// <summary>
        /// The 'gw:directory' scope, allows access to directory services.
        /// </summary>
        public const string DirectoryServices = "gw:directory";

        /// <summary>
        /// The 'gw:directory:device:read' scope, allows read directory services device information.
        /// </summary>
        public const string DirectoryServicesDeviceRead = DirectoryServices + ":device:read";

        /// <summary>
        /// The 'gw:directory:group:read' scope, allows read directory services group information.
        /// </summary>
        public const string DirectoryServicesGroupRead = DirectoryServices + ":group:read";

        /// <summary>
        /// The 'gw:directory:user:read' scope, allows read directory services user information.
        /// </summary>
        public const string DirectoryServicesUserRead = DirectoryServices + ":user:read";

        /// <summary>
        /// The 'gw:logins' scope, allows creating logins.
        /// </summary>
        public const string Logins = "gw:logins";

        /// <summary>
        /// The 'gw:logins:device' scope, allows creating device logins.
        /// </summary>
        public const string LoginsDevice = Logins + ":device";

        /// <summary>
        /// The 'gw:logins:device:read' scope, allows reading device logins.
        /// </summary>
        public const string LoginsDeviceRead = LoginsDevice + ":read";

        /// <summary>
        /// The 'gw:logins:device:write' scope, allows writing device logins.
        /// </summary>
        public const string LoginsDeviceWrite = LoginsDevice + ":write";

        /// <summary>
        /// The 'gw:logins:user' scope, allows creating user logins.
        /// </summary>
        public const string LoginsUser = Logins + ":user";

        /// <summary>
        /// The 'gw:logins:user:read' scope, allows reading user logins.
        /// </summary>
        public const string LoginsUserRead = LoginsUser + ":read";

        /// <summary>
        /// The 'gw:logins:user:write' scope, allows writing user logins.
        /// </summary>
        public const string LoginsUserWrite = LoginsUser + ":write";

        /// <summary>
        /// The 'gw:printServer' scope, allows access to printServer endpoints.
        /// </summary>
        public const string PrintServer = "gw:printServer";

        /// <summary>
        /// The 'gw:printServer:custom:read' scope, allows read print server customization data.
        /// </summary>
        public const string PrintServerCustomizationRead = PrintServer + ":custom:read";

        /// <summary>
        /// The 'gw:printServer:job' scope, allows access to printServer job endpoints.
        /// </summary>
        public const string PrintServerJob = PrintServer + ":job";

        /// <summary>
        /// The 'gw:printServer:job:read' scope, allows read print server jobs.
        /// </summary>
        public const string PrintServerJobRead = PrintServerJob + ":read";

        /// <summary>
        /// The 'gw:printServer:job:write' scope, allows writing print server jobs.
        /// </summary>
        public const string PrintServerJobWrite = PrintServerJob + ":write";

        /// <summary>
        /// The 'gw:printServer:location:read' scope, allows read print server printer locations.
        /// </summary>
        public const string PrintServerLocationRead = PrintServer + ":location:read";

        /// <summary>
        /// The 'gw:printServer:policy:read' scope, allows read print server print policies.
        /// </summary>
        public const string PrintServerPrintPolicyRead = PrintServer + ":policy:read";

        /// <summary>
        /// The 'gw:printServer:printer:read' scope, allows read print server printers.
        /// </summary>
        public const string PrintServerPrinterRead = PrintServer + ":printer:read";

        /// <summary>
        /// The 'gw:printServer:printer:install:read' scope, allows read print server printer drivers.
        /// </summary>
        public const string PrintServerPrinterInstallRead = PrintServer + ":printer:install:read";

        /// <summary>
        /// The 'gw:printServer:securePrint' scope, allows access to secure print endpoints.
        /// </summary>
        public const string PrintServerSecurePrint = PrintServer + ":securePrint";

        /// <summary>
        /// The 'gw:printServer:securePrint:read' scope, allows read secure print jobs.
        /// </summary>
        public const string PrintServerSecurePrintRead = PrintServerSecurePrint + ":read";

        /// <summary>
        /// The 'gw:printServer:securePrint:write' scope, allows writing secure print jobs.
        /// </summary>
        public const string PrintServerSecurePrintWrite = PrintServerSecurePrint + ":write";

        /// <summary>
        /// The 'gw:printServer:dsr' scope, allows Direct Secure Release operations.
        /// </summary>
        public const string PrintServerDirectSecureRelease = PrintServer + ":dsr";

        /// <summary>
        /// The 'gw:security' scope, allows access to security endpoints.
        /// </summary>
        public const string Security = "gw:security";

        /// <summary>
        /// The 'gw:security:user' scope, allows reading user security.
        /// </summary>
        public const string EffectiveUserSecurity = Security + ":user";

        /// <summary>
        /// The 'gw:security:rules' scope, allows access to security rules.
        /// </summary>
        public const string SecurityRules = Security + ":rules";

        /// <summary>
        /// The 'gw:security:rules:read' scope, allows reading security rules.
        /// </summary>
        public const string SecurityRulesRead = SecurityRules + ":read";

        /// <summary>
        /// The 'gw:security:rules:write' scope, allows writing security rules.
        /// </summary>
        public const string SecurityRulesWrite = SecurityRules + ":write";

        /// <summary>
        /// The 'gw:userProfile' scope, allows operations on user profile.
        /// </summary>
        public const string UserProfile = "gw:userProfile";

        /// <summary>
        /// The 'gw:userProfile:read' scope, allows user profile read operations.
        /// </summary>
        public const string UserProfileRead = UserProfile + ":read";

        /// <summary>
        /// The 'gw:userProfile:write' scope, allows user profile create, update and delete operations.
        /// </summary>
        public const string UserProfileWrite = UserProfile + ":write";

        /// <summary>
        /// The 'gw:userProfile:license' scope, allows user profile access for license consumption.
        /// </summary>
        public const string UserProfileLicense = UserProfile + ":license";

        /// <summary>
        /// The 'gw:vspa' scope, allows managing virtual service port applictions.
        /// </summary>
        public const string Vspa = "gw:vspa";

        /// <summary>
        /// The 'gw:vspa:admin' scope grants the same scopes as the 'client_credential' grant
        /// type, however as a direct scope allows for impersonation.
        /// </summary>
        public const string VspaAdmin = Vspa + ":admin";

        /// <summary>
        /// The 'gw:vspa:desktop' scope grants write permission of desktop print job documents.
        /// </summary>
        public const string VspaDesktop = Vspa + ":desktop";

        /// <summary>
        /// The 'gw:vspa:impersonate' permission allows impersonated access of any user.
        /// </summary>
        public const string VspaImpersonate = Vspa + ":impersonate";

        /// <summary>
        /// The 'gw:ipp' scope, grants access to the ipp.
        /// </summary>
        public const string Ipp = "gw:ipp";

        /// <summary>
        /// The 'gw:ipp:server' scope, grants general management to interact with the ipp server.
        /// </summary>
        public const string IppServer = Ipp + ":server";

        /// <summary>
        /// The 'gw:ipp:server:read' scope, grants access to view the configuration of the ipp server.
        /// </summary>
        public const string IppServerRead = IppServer + ":read";

        /// <summary>
        /// The 'gw:ipp:server:driverUpload' scope, grants access to managing printer drivers the ipp server.
        /// </summary>
        public const string IppServerDriverUpload = IppServer + ":driverUpload";

        /// <summary>
        /// The 'gw:ipp:server:auditReport' scope, grants access to generating job audit reports the ipp server.
        /// </summary>
        public const string IppServerAuditReport = IppServer + ":auditReport";

        /// <summary>
        /// The 'gw:ipp:printer' scope, grants management access to printers.
        /// </summary>
        public const string IppPrinter = Ipp + ":printer";

        /// <summary>
        /// The 'gw:ipp:printer:read' scope, grants access to view printer configurations.
        /// </summary>
        public const string IppPrinterRead = IppPrinter + ":read";

        /// <summary>
        /// The 'gw:ipp:printer:pause' scope, grants access to pause printers.
        /// </summary>
        public const string IppPrinterPause = IppPrinter + ":pause";

        /// <summary>
        /// The 'gw:ipp:printer:resume' scope, grants access to resume printers.
        /// </summary>
        public const string IppPrinterResume = IppPrinter + ":resume";

        /// <summary>
        /// The 'gw:ipp:printer:purgeJobs' scope, grants access to purging printer jobs.
        /// </summary>
        public const string IppPrinterPurgeJobs = IppPrinter + ":purgeJobs";

        /// <summary>
        /// The 'gw:ipp:printer:install' scope, grants access to add and update printers.
        /// </summary>
        public const string IppPrinterInstall = IppPrinter + ":install";

        /// <summary>
        /// The 'gw:ipp:job' scope, grants access to manage printer jobs.
        /// </summary>
        public const string IppJob = Ipp + ":job";

        /// <summary>
        /// The 'gw:ipp:job:read' scope, grants access to view printer job details.
        /// </summary>
        public const string IppJobRead = IppJob + ":read";

        /// <summary>
        /// The 'gw:ipp:job:submit' scope, grants access to submit ipp jobs.
        /// </summary>
        public const string IppJobSubmit = IppJob + ":submit";

        /// <summary>
        /// The 'gw:ipp:job:pause' scope, grants access to pause ipp jobs.
        /// </summary>
        public const string IppJobPause = IppJob + ":pause";

        /// <summary>
        /// The 'gw:ipp:job:resume' scope, grants access to resume ipp jobs.
        /// </summary>
        public const string IppJobResume = IppJob + ":resume";

        /// <summary>
        /// The 'gw:ipp:job:cancel' scope, grants access to cancel ipp jobs.
        /// </summary>
        public const string IppJobCancel = IppJob + ":cancel";

        /// <summary>
        /// The 'gw:localDelivery' scope, grants access to managing devices and print jobs via localhost.
        /// </summary>
        public const string LocalDelivery = "gw:localDelivery";

        /// <summary>
        /// The 'gw:userAuth' scope, allows api access with user authenticated token.
        /// </summary>
        public const string UserAuth = "gw:userAuth";

        /// <summary>
        /// The 'gw:audit:report' scope, allows access to job audit reporting.
        /// </summary>
        public const string AuditReport = "gw:audit:report";

        /// <summary>
        /// Scope for PPM device system hub.
        /// </summary>
        public const string PpmSystemHub = "gw:hub:ppm:sys";

        /// <summary>
        /// The "gw:notification" scope, allows access to all notification-related functions.
        /// </summary>
        public const string Notification = "gw:notification";

        /// <summary>
        /// The "gw:notification:read" scope, allows access for reading notification information.
        /// </summary>
        public const string NotificationRead = Notification + ":read";

        /// <summary>
        /// The "gw:notification:write" scope, allows access to creating or updating notifications.
        /// </summary>
        public const string NotificationWrite = Notification + ":write";

        /// <summary>
        /// The "gw:remote:network" scope, allows access to all remote network-related functionality.
        /// </summary>
        public const string RemoteNetwork = "gw:remote:network";

        /// <summary>
        /// The "gw:remote:network:read" scope, allows access to read operations related to remote networks.
        /// </summary>
        public const string RemoteNetworkRead = RemoteNetwork + ":read";

        /// <summary>
        /// The "gw:remote:network:write" scope, allows access to write operations related to remote networks.
        /// Combined operations are also included.
        /// </summary>
        public const string RemoteNetworkWrite = RemoteNetwork + ":write";

        /// <summary>
        /// The "gw:emailTemplate" scope, allows access to all email template-related functions.
        /// </summary>
        public const string EmailTemplate = "gw:emailTemplate";

        /// <summary>
        /// The "gw:emailTemplate:read" scope, allows access for reading email template information.
        /// </summary>
        public const string EmailTemplateRead = EmailTemplate + ":read";

        /// <summary>
        /// The "gw:emailTemplate:write" scope, allows access for writing email template information.
        /// </summary>
        public const string EmailTemplateWrite = EmailTemplate + ":write";

        /// <summary>
        /// The "gw:appIntegration" scope, allows for access to all settings available under app integration.
        /// </summary>
        public const string AppIntegration = "gw:appIntegration";

        /// <summary>
        /// The "gw:appIntegration:admin" scope, allows for an admin AIM
        /// to impersonate an AIM user.
        /// </summary>
        public const string AppIntegrationAdmin = AppIntegration + ":admin";

        /// <summary>
        /// The "gw:appIntegration:user" scope, allow for access to all settings
        /// available to the AIM user.
        /// </summary>
        public const string AppIntegrationUser = AppIntegration + ":user";

        /// <summary>
        /// The "gw:appIntegration:consumer" scope, allows for AIM's to consume user/app integration settings
        /// in order to provide a better user experience. Some examples include print client release workflow,
        /// and allow access to consumer routes under App Integrations.
        /// </summary>
        public const string AppIntegrationConsumer = AppIntegration + ":consumer";

        /// <summary>
        /// The "gw:appIntegration:token" scope, allows for getting user access tokens to integrated apps.
        /// If access is limited to a single app through api keys, use 'gw:appIntegration:user' instead.
        /// </summary>
        public const string AppIntegrationUserToken = AppIntegration + ":token";

        /// <summary>
        /// Scope for monitoring event access.
        /// </summary>
        public const string MonitoringEvent = "gw:monitor:event";

        /// <summary>
        /// Scope for monitoring event write access.
        /// </summary>
        public const string MonitoringEventWrite = MonitoringEvent + ":write";

        /// <summary>
        /// The "gw:licenseStatus" scope, allows access to all license status-related functions.
        /// </summary>
        public const string LicenseStatus = "gw:licenseStatus";

        /// <summary>
        /// The "gw:licenseStatus:write" scope, allows access for writing license status information.
        /// </summary>
        public const string LicenseStatusWrite = LicenseStatus + ":write";

        /// <summary>
        /// Aliased API Scopes. For aliased scopes we will create later as change functionality.
        /// </summary>
        public static class Aliases
        {
            /// <summary>
            /// The 'gw:ppm:user' scope, allows any PPM Service to ask for user related info for the session
            /// being serviced such as policies, preferences, etc.
            /// </summary>
            public const string PpmUserService = "gw:ppm:user";
        }

        /// <summary>
        /// Provide constants for public gateway API scopes.
        /// </summary>
        public static class Public
        {
            /// <summary>
            /// The 'gwp:admin:mfpUser:write' scope, allows authorized users for user management (MFP UserSync).
            /// </summary>
            public const string AdminMfpUserWrite = "gwp:admin:mfpUser:write";

            /// <summary>
            /// The 'gwp:admin:mfpUser:read' scope, allows authorized users to read user list (MFP UserSync).
            /// </summary>
            public const string AdminMfpUserRead = "gwp:admin:mfpUser:read";
        }
    }
}

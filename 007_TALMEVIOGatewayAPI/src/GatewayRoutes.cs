using System;
using System.Linq;

namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// Specifies the valid Gateway API route entries.
    /// </summary>
    public static class GatewayRoutes
    {
        /// <summary>
        /// API Route
        /// </summary>
        public const string ApiRoute = "/api";

        /// <summary>
        /// Capabilities
        /// </summary>
        public const string Capabilities = ApiRoute + "/capabilities";

        /// <summary>
        /// API version
        /// </summary>
        public const string Version = ApiRoute + "/version";

        /// <summary>
        /// Current user
        /// </summary>
        public const string User = ApiRoute + "/user";

        /// <summary>
        /// Windows Auth
        /// </summary>
        public const string WindowsAuth = ApiRoute + "/windowsAuth";

        /// <summary>
        /// Directory services user
        /// </summary>
        public const string DirectoryServicesUser = ApiRoute + "/directory/user";

        /// <summary>
        /// Directory services group
        /// </summary>
        public const string DirectoryServicesGroup = ApiRoute + "/directory/group";

        /// <summary>
        /// Directory services device
        /// </summary>
        public const string DirectoryServicesDevice = ApiRoute + "/directory/device";

        /// <summary>
        /// Administration
        /// </summary>
        public const string Admin = ApiRoute + "/admin";

        /// <summary>
        /// Configuration
        /// </summary>
        public const string AdminConfig = Admin + "/config";

        /// <summary>
        /// Basic configuration
        /// </summary>
        public const string BasicConfig = AdminConfig + "/basic";

        /// <summary>
        /// Node configuration
        /// </summary>
        public const string NodeConfig = AdminConfig + "/node";

        /// <summary>
        /// Database configuration
        /// </summary>
        public const string DatabaseConfig = AdminConfig + "/database";

        /// <summary>
        /// Database test
        /// </summary>
        public const string DatabaseTest = AdminConfig + "/database/test";

        /// <summary>
        /// MFP Secure configuration.
        /// </summary>
        public const string MfpSecureConfig = AdminConfig + "/mfpsecure";

        /// <summary>
        /// Vertical print configuration
        /// </summary>
        public const string VspaConfig = AdminConfig + "/vspa";

        /// <summary>
        /// Mission control configuration
        /// </summary>
        public const string MissionControlConfig = AdminConfig + "/missionControl";

        /// <summary>
        /// Client pairing
        /// </summary>
        public const string Client = Admin + "/client";

        /// <summary>
        /// VPSX client pairing.
        /// </summary>
        public const string VpsxClient = Client + "/vpsx";

        /// <summary>
        /// VPSX client pairing code.
        /// </summary>
        public const string VpsxClientCode = VpsxClient + "/code";

        /// <summary>
        /// MFP client pairing.
        /// </summary>
        public const string MfpClient = Client + "/mfp";

        /// <summary>
        /// MFP client pairing code.
        /// </summary>
        public const string MfpClientCode = MfpClient + "/code";

        /// <summary>
        /// MFP client pairing code manual.
        /// </summary>
        public const string MfpClientCodeManual = MfpClientCode + "/manual";

        /// <summary>
        /// MFP client deploy.
        /// </summary>
        public const string MfpClientDeploy = MfpClient + "/deploy";

        /// <summary>
        /// MFP client deploy status.
        /// </summary>
        public const string MfpClientStatus = MfpClient + "/status";

        /// <summary>
        /// MFP secure service client pairing code.
        /// </summary>
        public const string MfpSecureServiceClientCode = Client + "/mfpsecure/code";

        /// <summary>
        /// EOM application integration client pairing.
        /// </summary>
        public const string EomAppClient = Client + "/eomApp";

        /// <summary>
        /// EOM application integration client token collection.
        /// </summary>
        public const string EomAppClientToken = EomAppClient + "/{clientId}/token";

        /// <summary>
        /// EOM application integration client token download.
        /// </summary>
        public const string EomAppClientTokenDownload = EomAppClientToken + "/download";

        /// <summary>
        /// EOM application integration client token instance.
        /// </summary>
        public const string EomAppClientTokenInstance = EomAppClientToken + "/{tokenId}";

        /// <summary>
        /// Email template
        /// </summary>
        public const string EmailTemplate = Admin + "/emailTemplate";

        /// <summary>
        /// Email template culture
        /// </summary>
        public const string EmailTemplateCulture = EmailTemplate + "/{culture}";

        /// <summary>
        /// Email template instance
        /// </summary>
        public const string EmailTemplateInstance = EmailTemplateCulture + "/{type}";

        /// <summary>
        /// Preview an email template
        /// </summary>
        public const string EmailTemplatePreviewCardEnrollment = EmailTemplateCulture + "/cardEnrollment/preview";

        /// <summary>
        /// Preview an email template
        /// </summary>
        public const string EmailTemplatePreviewUserCode = EmailTemplateCulture + "/userCode/preview";

        /// <summary>
        /// PPM HTTP User Service
        /// </summary>
        public const string PpmUserService = Client + "/ppm/user";

        /// <summary>
        /// PPM HTTP System Service
        /// </summary>
        public const string PpmSystemService = Client + "/ppm/system";

        /// <summary>
        /// PPM Broker
        /// </summary>
        public const string PpmBroker = Client + "/ppm/broker";

        /// <summary>
        /// Our Custom Devices
        /// </summary>
        public const string PpmBrokerRegister = PpmBroker + "/register";

        /// <summary>
        /// PPM Broker Register
        /// </summary>
        public const string PpmBrokerRegisterInstance = PpmBroker + "/register/{deviceId}";

        /// <summary>
        /// Custom client pairing.
        /// </summary>
        public const string CustomClient = Client + "/custom";

        /// <summary>
        /// Custom client scopes
        /// </summary>
        public const string CustomClientScopes = CustomClient + "/scopes";

        /// <summary>
        /// Custom client pairing
        /// </summary>
        public const string CustomClientInstance = CustomClient + "/{clientId}";

        /// <summary>
        /// Custom client secret pairing
        /// </summary>
        public const string CustomClientSecret = CustomClientInstance + "/secret";

        /// <summary>
        /// Custom client secret pairing
        /// </summary>
        public const string CustomClientSecretInstance = CustomClientSecret + "/{secretId}";

        /// <summary>
        /// Licensing
        /// </summary>
        public const string License = Admin + "/license";

        /// <summary>
        /// Product license
        /// </summary>
        public const string ProductLicense = License + "/{product}";

        /// <summary>
        /// User license
        /// </summary>
        public const string ProductLicenseUser = ProductLicense + "/{userid}";

        /// <summary>
        /// User device license
        /// </summary>
        public const string ProductLicenseUserDevice = ProductLicenseUser + "/{device}";

        /// <summary>
        /// Product license
        /// </summary>
        public const string ProductLicenseCount = ProductLicense + "/count";

        /// <summary>
        /// Server status
        /// </summary>
        public const string Status = Admin + "/status";

        /// <summary>
        /// Instance status
        /// </summary>
        public const string InstanceStatus = Status + "/instance";

        /// <summary>
        /// Mission control Status
        /// </summary>
        public const string MissionControlStatus = Status + "/missionControl";

        /// <summary>
        /// Logging
        /// </summary>
        public const string Log = Admin + "/log";

        /// <summary>
        /// Downloading the log file.
        /// </summary>
        public const string DownloadLog = Log + "/download";

        /// <summary>
        /// User authentication.
        /// </summary>
        public const string UserAuth = Admin + "/userAuth";

        /// <summary>
        /// User management
        /// </summary>
        public const string MfpUserAdmin = Admin + "/mfpUser";

        /// <summary>
        /// MFP User Admin
        /// </summary>
        public const string MfpUserAdminSearch = MfpUserAdmin + "/search";

        /// <summary>
        /// MFP User Admin
        /// </summary>
        public const string MfpUserAdminPrefs = MfpUserAdmin + "/prefs";

        /// <summary>
        /// MFP User Admin
        /// </summary>
        public const string MfpUserAdminAlias = MfpUserAdmin + "/alias";

        /// <summary>
        /// MFP User Admin
        /// </summary>
        public const string MfpUserAdminGuest = MfpUserAdmin + "/guest";

        /// <summary>
        /// MFP User Admin
        /// </summary>
        public const string MfpUserAdminEmailCode = MfpUserAdmin + "/emailCode";

        /// <summary>
        /// User management
        /// </summary>
        public const string UserManagement = Admin + "/user";

        /// <summary>
        /// User management import
        /// </summary>
        public const string UserImport = UserManagement + "/import";

        /// <summary>
        /// User management import
        /// </summary>
        public const string UserImportCsv = UserImport + "/csv";

        /// <summary>
        /// Vertical printing admin
        /// </summary>
        public const string VspaItemAdmin = Admin + "/vspa/item";

        /// <summary>
        /// Vertical printing admin
        /// </summary>
        public const string VspaItemPrinterAdmin = VspaItemAdmin + "/{id}/printer";

        /// <summary>
        /// Vertical printing admin
        /// </summary>
        public const string VspaItemPrinterListAdmin = VspaItemAdmin + "/{id}/printerList";

        /// <summary>
        /// Vertical printing impersonate
        /// </summary>
        public const string VspaImpersonate = Admin + "/vspa/impersonate";

        /// <summary>
        /// Vertical printing admin
        /// </summary>
        public const string VspaPrinterAllocation = Admin + "/vspa/allocation/{server}/{printer}";

        /// <summary>
        /// Vertical printing import
        /// </summary>
        public const string VspaImport = Admin + "/vspa/import";

        /// <summary>
        /// Vertical printing import
        /// </summary>
        public const string VspaImportAlertX = VspaImport + "/alertx";

        /// <summary>
        /// Vertical printing export
        /// </summary>
        public const string VspaExport = Admin + "/vspa/export";

        /// <summary>
        /// VSPA User Session
        /// </summary>
        public const string VspaUserSession = Admin + "/vspa/userSession/{username}";

        /// <summary>
        /// Integration admin
        /// </summary>
        public const string AppIntegrationAdmin = Admin + "/appIntegration";

        /// <summary>
        /// App Integration God Mode
        /// </summary>
        public const string AppIntegrationGodMode = AppIntegrationAdmin + "/consents";

        /// <summary>
        /// Login list
        /// </summary>
        public const string Logins = ApiRoute + "/logins";

        /// <summary>
        /// User Login list.
        /// </summary>
        public const string UserLogin = Logins + "/user";

        /// <summary>
        /// Grant user login
        /// </summary>
        public const string UserLoginGrant = UserLogin + "/{subject}/grant";

        /// <summary>
        /// User Login Device
        /// </summary>
        public const string UserLoginDevice = UserLogin + "/{subject}/device";

        /// <summary>
        /// Device Login
        /// </summary>
        public const string DeviceLogin = Logins + "/device";

        /// <summary>
        /// Device User Login
        /// </summary>
        public const string DeviceLoginUser = DeviceLogin + "/user";

        /// <summary>
        /// Configuration
        /// </summary>
        public const string Configuration = ApiRoute + "/configuration";

        /// <summary>
        /// Print server.
        /// </summary>
        public const string PrintServer = ApiRoute + "/printServer";

        /// <summary>
        /// Printer.
        /// </summary>
        public const string Printer = PrintServer + "/printer";

        /// <summary>
        /// Basic printer.
        /// </summary>
        public const string BasicPrinter = Printer + "/basic";

        /// <summary>
        /// Speciifc basic printer.
        /// </summary>
        public const string SpecificBasicPrinter = Printer + "/specific";

        /// <summary>
        /// Install print connection.
        /// </summary>
        public const string PrinterInstall = Printer + "/install";

        /// <summary>
        /// Install print connection.
        /// </summary>
        public const string PrinterInstallWindows = PrinterInstall + "/windows";

        /// <summary>
        /// Install print connection.
        /// </summary>
        public const string PrinterInstallCups = PrinterInstall + "/cups";

        /// <summary>
        /// Print server.
        /// </summary>
        public const string PrintJob = PrintServer + "/job";

        /// <summary>
        /// Location.
        /// </summary>
        public const string Location = PrintServer + "/location";

        /// <summary>
        /// Location map.
        /// </summary>
        public const string LocationMap = Location + "/map";

        /// <summary>
        /// Printer driver.
        /// </summary>
        public const string Driver = PrintServer + "/driver";

        /// <summary>
        /// Printer driver download
        /// </summary>
        public const string DriverDownload = Driver + "/download";

        /// <summary>
        /// Printer driver download for windows
        /// </summary>
        public const string DriverDownloadWindows = DriverDownload + "/windows";

        /// <summary>
        /// Printer driver download
        /// </summary>
        public const string DriverDownloadFile = DriverDownload + "/file";

        /// <summary>
        /// Print policy.
        /// </summary>
        public const string PrintPolicy = PrintServer + "/printPolicy";

        /// <summary>
        /// Print policy
        /// </summary>
        public const string PrintPolicyData = PrintPolicy + "/data";

        /// <summary>
        /// Print policy
        /// </summary>
        public const string PrintPolicyCommands = PrintPolicy + "/commands";

        /// <summary>
        /// VSPA
        /// </summary>
        public const string Vspa = ApiRoute + "/vspa";

        /// <summary>
        /// VSPA desktop printer list
        /// </summary>
        public const string VspaDesktopPrinterList = Vspa + "/desktop/printerList";

        /// <summary>
        /// VSPA desktop printer list
        /// </summary>
        public const string VspaDesktopPrinterDefault = Vspa + "/desktop/printerDefault";

        /// <summary>
        /// VSPA session
        /// </summary>
        public const string VspaSession = Vspa + "/session";

        /// <summary>
        /// Print server customization.
        /// </summary>
        public const string PrintServerCustomization = PrintServer + "/customization";

        /// <summary>
        /// Print server customization for printer properties.
        /// </summary>
        public const string PrintServerCustomPrinterProperty = PrintServerCustomization + "/printerProperty";

        /// <summary>
        /// Secure print job download
        /// </summary>
        public const string PrintServerCustomPrinterPropertyIcon = PrintServerCustomPrinterProperty + "/icon/{key}";

        /// <summary>
        /// Secure print job download
        /// </summary>
        public const string SecurePrintJobDownload = PrintServer + "/securePrint/{personalq}/{id}/{printer}/download";

        /// <summary>
        /// SecurePrint Release
        /// </summary>
        public const string DirectSecureRelease = PrintServer + "/dsr";

        /// <summary>
        /// Direct secure print release ops
        /// </summary>
        public const string DirectSecureReleasePerformRelease = DirectSecureRelease + "/release";

        /// <summary>
        /// Direct secure print release ops
        /// </summary>
        public const string DirectSecureReleaseCancel = DirectSecureRelease + "/cancel";

        /// <summary>
        /// Direct secure print release ops
        /// </summary>
        public const string DirectSecureReleaseStatus = DirectSecureRelease + "/status";

        /// <summary>
        /// Direct secure print release ops
        /// </summary>
        public const string DirectSecureReleaseStatusInstance = DirectSecureReleaseStatus + "/{id}";

        /// <summary>
        /// Complete notification from local release
        /// </summary>
        public const string LocalReleaseComplete = "api/printServer/dsr/localrelease";

        /// <summary>
        /// MFP Router
        /// </summary>
        public const string MfpRouter = PrintServer + "/mfp";

        /// <summary>
        /// MFP Short Router
        /// </summary>
        public const string MfpShortRouter = "/m/{token}";

        /// <summary>
        /// Mobile Connector Router
        /// </summary>
        public const string MobileConnectorRouter = "/mx";

        /// <summary>
        /// Print Job Local Delivery
        /// </summary>
        public const string LocalDelivery = ApiRoute + "/localDelivery";

        /// <summary>
        /// Print Job Local Delivery
        /// </summary>
        public const string LocalDeliveryJob = LocalDelivery + "/{printer}/{id}";

        /// <summary>
        /// Print Job Local Delivery Download
        /// </summary>
        public const string LocalDeliveryJobDownload = LocalDeliveryJob + "/download";

        /// <summary>
        /// Access control
        /// </summary>
        public const string Security = ApiRoute + "/security";

        /// <summary>
        /// Effective security for user
        /// </summary>
        public const string UserEffectiveSecurity = Security + "/user/{name}";

        /// <summary>
        /// Effective printer security for user
        /// </summary>
        public const string UserEffectivePrinterSecurity = UserEffectiveSecurity + "/printer";

        /// <summary>
        /// Effective print server security for user
        /// </summary>
        public const string UserEffectivePrintServerSecurity = UserEffectiveSecurity + "/printServer";

        /// <summary>
        /// Effective permissions for user
        /// </summary>
        public const string UserEffectivePermissionsSecurity = UserEffectiveSecurity + "/permissions";

        /// <summary>
        /// Effective profile for user
        /// </summary>
        public const string UserEffectiveProfileSecurity = UserEffectiveSecurity + "/profile";

        /// <summary>
        /// All Access control rules
        /// </summary>
        public const string SecurityRuleAll = Security + "/rules";

        /// <summary>
        /// Access control rules for a given type
        /// </summary>
        public const string SecurityRuleByType = Security + "/rules/{type}";

        /// <summary>
        /// Access control rule for the given type and rule name.
        /// </summary>
        public const string SecurityRule = Security + "/rules/{type}/{name}";

        /// <summary>
        /// Printer access control rule for the given type and rule name.
        /// </summary>
        public const string SecurityRulePrinter = Security + "/rules/{type}/{name}/printer";

        /// <summary>
        /// Printer access control rule for the given type and rule name.
        /// </summary>
        public const string SecurityRulePrinterById = Security + "/rules/{type}/{name}/printer/{id}";

        /// <summary>
        /// Print server access control rule for the given type and rule name.
        /// </summary>
        public const string SecurityRulePrintServer = Security + "/rules/{type}/{name}/printServer";

        /// <summary>
        /// Print server access control rule for the given type and rule name.
        /// </summary>
        public const string SecurityRulePrintServerById = Security + "/rules/{type}/{name}/printServer/{id}"; 

        /// <summary>
        /// Access control permissions rule for the given rule type and name.
        /// </summary>
        public const string SecurityRulePermissions = Security + "/rules/{type}/{name}/permissions";

        /// <summary>
        /// Access control profile rule for the given rule type and name.
        /// </summary>
        public const string SecurityRuleProfile = Security + "/rules/{type}/{name}/profile";

        /// <summary>
        /// User profile.
        /// </summary>
        public const string UserProfile = ApiRoute + "/userProfile";

        /// <summary>
        /// User general profile.
        /// </summary>
        public const string UserGeneralProfile = UserProfile + "/general";

        /// <summary>
        /// User print profile.
        /// </summary>
        public const string UserPrintProfile = UserProfile + "/print";

        /// <summary>
        /// User scan profile.
        /// </summary>
        public const string UserScanProfile = UserProfile + "/scan";

        /// <summary>
        /// User delegate profile.
        /// </summary>
        public const string UserDelegateProfile = UserProfile + "/delegate";

        /// <summary>
        /// User delegate profile entry
        /// </summary>
        public const string UserDelegateEntry = UserDelegateProfile + "/entry";

        /// <summary>
        /// User address book profile.
        /// </summary>
        public const string UserAddressBook = UserProfile + "/addressBook";

        /// <summary>
        /// User address book profile entry.
        /// </summary>
        public const string UserAddressBookEntry = UserAddressBook + "/{entryName}";

        /// <summary>
        /// The identity requests a license from the server
        /// </summary>
        public const string UserDeviceLicense = UserProfile + "/license/{product}/device";

        /// <summary>
        /// User card profile.
        /// </summary>
        public const string UserProfileCard = UserProfile + "/card";

        /// <summary>
        /// User code profile.
        /// </summary>
        public const string UserProfileCode = UserProfile + "/code";

        /// <summary>
        /// User code profile.
        /// </summary>
        public const string UserProfileCodeEmail = UserProfileCode + "/email";

        /// <summary>
        /// Notification configuration
        /// </summary>
        public const string Notifications = ApiRoute + "/notification";

        /// <summary>
        /// Notification configuration instance
        /// </summary>
        public const string NotificationInstance = Notifications + "/{id}";

        /// <summary>
        /// SignalR hub for printpoint manager system clients
        /// </summary>
        public const string PpmSystemHub = "/hub/ppm/system";

        /// <summary>
        /// Device QR Code endpoint
        /// </summary>
        public const string DeviceQrCode = "/device/qr";

        /// <summary>
        /// Remote Network routes.
        /// </summary>
        public const string RemoteNetwork = ApiRoute + "/remote/network";

        /// <summary>
        /// Remote network instance.
        /// </summary>
        public const string RemoteNetworkInstance = RemoteNetwork + "/{name}";

        /// <summary>
        /// Software deployment
        /// </summary>
        public const string Software = ApiRoute + "/software";
            
        /// <summary>
        /// Software deployment
        /// </summary>
        public const string SoftwareMfp = Software + "/mfp/{server}";

        /// <summary>
        /// Software deployment
        /// </summary>
        public const string SoftwareMfpDeployment = Software + "/mfp/{server}/deployment";

        /// <summary>
        /// Software license deployment
        /// </summary>
        public const string SoftwareLicenseDeployment = Software + "/license/deployment";

        /// <summary>
        /// Innovate audit upload
        /// </summary>
        public const string AuditUpload = ApiRoute + "/audit/upload";

        /// <summary>
        /// Gtwy1 audit upload
        /// </summary>
        public const string Gtwy1AuditUpload = ApiRoute + "/audit/gtwy1";


        /// <summary>
        /// All integration apps.
        /// </summary>
        public const string AppIntegrations = ApiRoute + "/appIntegration/apps";


        /// <summary>
        /// User app integration route.
        /// </summary>
        public const string AppIntegrationUserApp = ApiRoute + "/appIntegration/{user}/{app}/app";

        /// <summary>
        /// User app integration route.
        /// </summary>
        public const string AppIntegrationUserApps = ApiRoute + "/appIntegration/{user}/apps";

        /// <summary>
        /// User app integration token route.
        /// </summary>
        public const string AppIntegrationUserToken = ApiRoute + "/appIntegration/{user}/{app}/token";


        /// <summary>
        /// All user integration settings.
        /// </summary>
        public const string AppIntegrationUserSettings = ApiRoute + "/appIntegration/userSettings";

        /// <summary>
        /// User integration settings.
        /// </summary>
        public const string AppIntegrationUserSettingsApp = ApiRoute + "/appIntegration/userSettings/{app}";

        /// <summary>
        /// Monitoring details
        /// </summary>
        public const string Monitoring = ApiRoute + "/monitoring";

        /// <summary>
        /// Monitoring status
        /// </summary>
        public const string MonitoringStatus = ApiRoute + "/monitoring/status";

        /// <summary>
        /// Monitoring data for logging
        /// </summary>
        public const string MonitoringEvent = ApiRoute + "/monitoring/event/{logType}";

        /// <summary>
        /// Public API entries.
        /// </summary>
        public static class Public
        {
            /// <summary>
            /// Administration of MFP users
            /// </summary>
            public const string AdminMfpUsers = ApiRoute + "/public/admin/mfp-users";

            /// <summary>
            /// Administration of MFP user
            /// </summary>
            public const string AdminMfpUser = AdminMfpUsers + "/{userIdentifier}";
        }
    }
}

using System;
using System.Linq;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Enumeration of security authorization rights; governs access to certain gateway features.
    /// </summary>

    [Flags, JsonConverter(typeof(EnumHexStringConverter<SecurityAuthorization1>))]
    public enum SecurityAuthorization1 : uint
    {
        /// <summary>
        /// No permission for any object or action.
        /// </summary>
        None                = 0x00000000,

        /// <summary>
        /// Right to display information about printer. 
        /// </summary>
        PrinterDisplay      = 0x00000001,

        /// <summary>
        /// Right to connect to a printer.
        /// </summary>
        PrinterConnect      = 0x00000002,

        /// <summary>
        /// This value is not used.
        /// </summary>
        PrinterStart        = 0x00000004,

        /// <summary>
        /// This value is not used.
        /// </summary>
        PrinterStop         = 0x00000008,

        /// <summary>
        /// This value is not used.
        /// </summary>
        PrinterCancel       = 0x00000010,

        /// <summary>
        /// Right to select printers.
        /// </summary>
        PrinterSelect       = 0x00000020,

        /// <summary>
        /// Right to divert jobs on printer.
        /// </summary>
        PrinterDivert       = 0x00000040,

        /// <summary>
        /// Right to activate printers.
        /// </summary>
        PrinterActivate     = 0x00000080,

        /// <summary>
        /// Right to inactivate printers.
        /// </summary>
        PrinterInactivate   = 0x00000100,

        /// <summary>
        /// Right to reactivate printers.
        /// </summary>
        PrinterReactivate   = 0x00000200,

        /// <summary>
        /// Right to upload print drivers.
        /// </summary>
        PrinterUpload       = 0x00000400,

        /// <summary>
        /// Right to deploy print drivers (?)
        /// </summary>
        PrinterDeploy       = 0x00000800,

        /// <summary>
        /// Right to administer printers.
        /// </summary>
        PrinterAdmin        = 0x00001000,

        /// <summary>
        /// Right to show all jobs on all printers.
        /// </summary>
        JobShowAll          = 0x00002000,

        /// <summary>
        /// Right to show all details about any job on any printer.
        /// </summary>
        JobAllDetails       = 0x00004000,

        /// <summary>
        /// Right to hold or release jobs on printer.
        /// </summary>
        JobHoldRelease      = 0x00008000,

        /// <summary>
        /// Right to purge jobs on printers.
        /// </summary>
        JobPurge            = 0x00010000,

        /// <summary>
        /// Right to modify job properties.
        /// </summary>
        JobModify           = 0x00020000,

        /// <summary>
        /// Right to reroute jobs to another printer.
        /// </summary>
        JobReroute          = 0x00040000,

        /// <summary>
        /// Right to copy jobs from printer to printer.
        /// </summary>
        JobCopy             = 0x00080000,

        /// <summary>
        /// Right to browse server print jobs.
        /// </summary>
        JobBrowse           = 0x00100000,

        /// <summary>
        /// Right to modify authorization rules.
        /// </summary>
        ModAuth             = 0x00200000,

        /// <summary>
        /// Right to copy users.
        /// </summary>
        UserCopy            = 0x00400000,

        /// <summary>
        /// Right to delete users.
        /// </summary>
        UserDelete          = 0x00800000,

        /// <summary>
        /// Right to display information about the print server.
        /// </summary>
        VPSDisplay          = 0x01000000,

        /// <summary>
        /// Right to delete drivers.
        /// </summary>
        VPSDriverDelete     = 0x02000000,

        /// <summary>
        /// Right to display properties about this print server.
        /// </summary>
        ServerDisplay       = 0x08000000,

        /// <summary>
        /// Right to administer the print server.
        /// </summary>
        ServerAdmin         = 0x10000000,

        /// <summary>
        /// Right to use print server application delegation.
        /// </summary>
        AppDelegate         = 0x20000000,

        /// <summary>
        /// Right to use the vertically integrated print application to display printers allocated
        /// to the user.
        /// </summary>
        AppVSPADisplay      = 0x40000000,

        /// <summary>
        /// Right to use the vertically integrated print application to create, and update
        /// print stations.
        /// </summary>
        AppVSPAUpdate       = 0x80000000,
    }

    /// <summary>
    /// Enumeration of security authorization rights; governs access to certain gateway features.
    /// </summary>

    [Flags, JsonConverter(typeof(EnumHexStringConverter<SecurityAuthorization2>))]
    public enum SecurityAuthorization2 : uint
    {
        /// <summary>
        /// No permission for any object or action.
        /// </summary>
        None                    = 0x00000000,

        /// <summary>
        /// Right to use Printer Portal for Web application for unauthenticated users.
        /// </summary>
        AppPrinterPortal        = 0x00000001,

        /// <summary>
        /// Right to display print policies.
        /// </summary>
        AppPrintPoliciesDisplay = 0x00000002,

        /// <summary>
        /// Right to update print policies.
        /// </summary>
        AppPrintPoliciesUpdate  = 0x00000004,

        /// <summary>
        /// Right to display Windows migration configuration.
        /// </summary>
        AppWindowsMigrationDisplay = 0x00000008,

        /// <summary>
        /// Right to update Windows migration configuration.
        /// </summary>
        AppWindowsMigrationUpdate = 0x00000010,

        /// <summary>
        /// Right to display Affiliate services configuration.
        /// </summary>
        AppAffiliateDisplay     = 0x00000020,

        /// <summary>
        /// Right to updaate Affiliate services configuration.
        /// </summary>
        AppAffiliateUpdate      = 0x00000040,

        /// <summary>
        /// Right to delegate print jobs.
        /// </summary>
        AppDelegate             = 0x00000080,

        /// <summary>
        /// Right to display information about MFP applicances.
        /// </summary>
        MFPDisplay              = 0x00000100,

        /// <summary>
        /// Right to update MFP appliances.
        /// </summary>
        MFPUpdate               = 0x00000200,

        /// <summary>
        /// Right to add groups.
        /// </summary>
        UserAddGroup            = 0x00000400,

        /// <summary>
        /// Right to delete groups.
        /// </summary>
        UserDeleteGroup         = 0x00000800,

        /// <summary>
        /// Right to list active Users.
        /// </summary>
        ServerActiveUserList    = 0x00001000,

        /// <summary>
        /// Right to list Users.
        /// </summary>
        ServerUserList          = 0x00002000,

        /// <summary>
        /// Right to create, modify and deletion of Users.
        /// </summary>
        ServerUserAddModifyDelete = 0x00004000,

        /// <summary>
        /// Right to list Groups.
        /// </summary>
        ServerGroupList         = 0x00008000,

        /// <summary>
        /// Right to create, modify, and deletion Groups.
        /// </summary>
        ServerGroupAddModifyDelete = 0x00010000,

        /// <summary>
        /// Right to display Gateway configuration.
        /// </summary>
        GatewayDisplay          = 0x00020000,

        /// <summary>
        /// Right to administer Gateway configuration.
        /// </summary>
        GatewayUpdate           = 0x00040000,

        /// <summary>
        /// Right to view the security configuration of the server.
        /// </summary>
        ServerViewSecurity      = 0x00080000,

        /// <summary>
        /// Right to use PrintPoint Manager local delivery license.
        /// </summary>
        AppPPMLocalDelivery     = 0x00100000,

        /// <summary>
        /// Right to list guests on the print server.
        /// </summary>
        AppGuestList            = 0x00200000,

        /// <summary>
        /// Right to view mobile devices active on the server.
        /// </summary>
        ServerMobileDeviceDisplay = 0x00400000,

        /// <summary>
        /// Right to modify mobile device permissions and view log of mobile device connections.
        /// </summary>
        ServerMobileDeviceUpdate = 0x00800000,

        /// <summary>
        /// Right to view mobile devices active on the server for purpose of initiating secure scan.
        /// </summary>
        ServerMobileDeviceSecureScan = 0x01000000,

        /// <summary>
        /// Right to manage other admin bits in permissions.
        /// </summary>
        ServerModifyAdmin       = 0x02000000,

        /// <summary>
        /// Right to use printer All Jobs button.
        /// </summary>
        PrinterAllJobsUserJobs  = 0x04000000,

        /// <summary>
        /// Right to use VSPA encryption.
        /// </summary>
        VPSEncrypt              = 0x08000000,

        /// <summary>
        /// Right to use encryption with the server.
        /// </summary>
        ServerEncrypt           = 0x10000000,

        /// <summary>
        /// Right to manage Users on the Secure MFP Appliance.
        /// </summary>
        MFPUserManagement       = 0x20000000,

        /// <summary>
        /// Right to use the configuration app.
        /// </summary>
        GatewayConfiguration    = 0x40000000,

        /// <summary>
        /// Right to browse the jobs for printers where the user has Printer Admin right.
        /// </summary>
        JobBrowseOther          = 0x80000000
    }

    /// <summary>
    /// Enumeration of security authorization rights that rare applicable in this release.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<SecurityAuthorization3>))]
    public enum SecurityAuthorization3 : uint
    {
        /// <summary>
        /// No permission for any object or action.
        /// </summary>
        None                    = 0x00000000,

        /// <summary>
        /// Right to view the print server log.
        /// </summary>
        VPSLog          = 0x00000001,

        /// <summary>
        /// Right to view the server log.
        /// </summary>
        ServerLog       = 0x00000002,

        /// <summary>
        /// Right to view the Secure MFP log.
        /// </summary>
        MfpSecureLog    = 0x00000004,

        /// <summary>
        /// Right to view the actual group memberships of users and fetch groups from LDAPS.
        /// </summary>
        UserGroupMembership = 0x00000008,

        /// <summary>
        /// Right to view MobileConnector servers and push notification servers.
        /// </summary>
        MobileConnectorDisplay              = 0x00000010,

        /// <summary>
        /// Right to update MobileConnector servers and push notification servers.
        /// </summary>
        MobileConnectorUpdate               = 0x00000020,

        /// <summary>
        /// Right to view the encryption key for MobileConnector and push notification servers.
        /// </summary>
        MobileConnectorEncrypt              = 0x00000040,

        /// <summary>
        /// Right to view log messages for MobileConnector servers and push notification servers.
        /// </summary>
        MobileConnectorLog                  = 0x00000080,

        /// <summary>
        /// Right to see InnovateAudit servers.
        /// </summary>
        InnovateAuditDisplay                = 0x00000100,

        /// <summary>
        /// Right to see InnovateAudit and update servers.
        /// </summary>
        InnovateAuditUpdate                 = 0x00000200,

        /// <summary>
        /// Right to see InnovateAudit and view the encryption key for InnovateAudit servers.
        /// </summary>
        InnovateAuditEncrypt                = 0x00000400,

        /// <summary>
        /// Right to view log messages for InnovateAudit servers.
        /// </summary>
        InnovateAuditLog                    = 0x00000800,

        /// <summary>
        /// Right to view log messages for the gateway.
        /// </summary>
        GatewayLog                          = 0x00001000,

        /// <summary>
        /// Right to update user configuration on the Secure MFP Applianc.
        /// </summary>
        MFPUserUpdate                       = 0x00002000,
    }

    /// <summary>
    /// String constants for authorization values.
    /// </summary>
    public static class SecurityAuthorizationConstants
    {
        /// <summary>
        /// The value that provides all MFP Secure permissions (BitMFPUserUpdate) equivalent to the old (Gateway 1.1) Server Administrator role.
        /// </summary>
        public const SecurityAuthorization3 OldMFPUserAuthEquivalent = SecurityAuthorization3.MFPUserUpdate;
    }
}

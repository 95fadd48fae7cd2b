using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Enumeration of security authorization rights applicable to general actions rather than object types.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<SecurityGeneralAuthority>))]
    public enum SecurityGeneralAuthority : uint
    {
        /// <summary>
        /// No authorization.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Right to display server information.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Server Rights"->"Server viewing".
        /// This also corresponds to legacy BitServerDisplay.
        /// </remarks>
        ServerDisplay = 0x00000001,

        /// <summary>
        /// Right to administer the server.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Server Rights"->"Server Full Administration".
        /// This also corresponds to legacy BitServerAdmin.
        /// </remarks>
        ServerAdmin = 0x00000002,

        /// <summary>
        /// Right to administer security.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Server Rights"->"Security Administration". Setting this rights is
        /// equivalent to setting the following authorizations: ServerDisplay, UserList, UserAddModDel, GroupList, GroupAddModDel
        /// GatewayDisplay, GatewayUpdate, SecurityView and SecurityLog.  Validation will prevent you from setting this authorization
        /// rule without also setting other required values.
        /// 
        /// This corresponds to legacy BitSecurityAdmin, which was removed due to it being useless.  That authority is related
        /// to Innovate Audit job-level auditing of admin actions.
        /// </remarks>
        OldSecurityAdmin = 0x00000004,

        /// <summary>
        /// Right to administer print servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Printer serverx Rights"->"Administer printer servers".
        /// This also corresponds to legacy BitVPSAdmin.
        /// </remarks>
        PrintServerAdmin = 0x00000008,

        /// <summary>
        /// Right to display users.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"User Rights"->"List Users". This also corresponds
        /// to legacy BitServerUserList.
        /// </remarks>
        UserList = 0x00000010,

        /// <summary>
        /// Right to add/modify or delete users.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"User Rights"->"User Administration". This also corresponds
        /// to legacy BitServerUserAddModifyDelete.
        /// </remarks>
        UserAddModDel = 0x00000020,

        /// <summary>
        /// Right to view groups.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Group Rights"->"List Groups". This also corresponds
        /// to legacy BitServerGroupList.
        /// </remarks>
        GroupList = 0x00000040,

        /// <summary>
        /// Right to add/modify or delete groups.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Group Rights"->"Group Administration". This also corresponds
        /// to legacy BitServerGroupAddModifyDelete.
        /// </remarks>
        GroupAddModDel = 0x00000080,

        /// <summary>
        /// Right to view VSPA configuration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Display VSP License".
        /// This also corresponds to legacy BitAppVSPADisplay.
        /// </remarks>
        VspaDisplay = 0x00000100,

        /// <summary>
        /// Right to update VSPA configuration
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Update VSP License".
        /// This also corresponds to legacy BitAppVSPAUpdate.
        /// </remarks>
        VspaUpdate = 0x00000200,

        /// <summary>
        /// Right to administer printer portal.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Print Portal Administration". This also
        /// corresponds to legacy BitAppPrinterPortal.  Despite using the same internal bit, the GUI for this notes that "display"
        /// is implied by "administration".
        /// </remarks>
        PrintPortalAdmin = 0x00000400,

        /// <summary>
        /// Right to display MFP Secure server information.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"MFP Secure Display". This also
        /// corresponds to legacy BitMFPDisplay
        /// </remarks>
        MfpSecureDisplay = 0x00000800,

        /// <summary>
        /// Right to update MFP Secure server information.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"MFP Secure Update". This also
        /// corresponds to legacy BitMFPUpdate.
        /// </remarks>
        MfpSecureUpdate = 0x00001000,

        /// <summary>
        /// Right to view print policies.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Display print policies". This also
        /// corresponds to legacy AppPrintPoliciesDisplay.
        /// </remarks>
        PrintPoliciesDisplay = 0x00002000,

        /// <summary>
        /// Right to update print policies.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Update print policies". This also
        /// corresponds to legacy AppPrintPoliciesUpdate.
        /// </remarks>
        PrintPoliciesUpdate = 0x00004000,

        /// <summary>
        /// Right to view windows migration configuration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Display Migration Configuration". This also
        /// corresponds to WindowsMigrationDisplay.
        /// </remarks>
        WindowsMigrationDisplay = 0x00008000,

        /// <summary>
        /// Right to update windows migration configuration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Update Migration Configuration". This also
        /// corresponds to WindowsMigrationDisplay.
        /// </remarks>
        WindowsMigrationUpdate = 0x00010000,

        /// <summary>
        /// Right to perform delegated printing.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"User Rights"->"Delegate Printing". This also
        /// corresponds to legacy BitAppDelegate.
        /// </remarks>
        DelegatePrinting = 0x00020000,

        /// <summary>
        /// Right to view affiliate connector services.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Display Affiliate Service". This also
        /// corresponds to legacy BitAppAffiliateDisplay.
        /// </remarks>
        AffiliateDisplay = 0x00040000,

        /// <summary>
        /// Right to update affiliate connector services.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Update Affiliate Service". This also
        /// corresponds to legacy BitAppAffiliateUpdate.
        /// </remarks>
        AffiliateUpdate = 0x00080000,

        /// <summary>
        /// Right to view mobile device server.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Display Mobile Device Service". This also
        /// corresponds to legacy BitServerMobileDeviceDisplay.
        /// </remarks>
        MobileDeviceDisplay = 0x00100000,

        /// <summary>
        /// Right to update mobile device servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Update Mobile Device Service". This also
        /// corresponds to legacy BitServerMobileDeviceUpdate.
        /// </remarks>
        MobileDeviceUpdate = 0x00200000,

        /// <summary>
        /// Right to perform PrintPoint Manager local delivery functions.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"Use Local Delivery service". This also
        /// corresponds to legacy BitAppPPMLocalDelivery.
        /// </remarks>
        PpmLocalDelivery = 0x00400000,

        /// <summary>
        /// Right to enumerate guests users, display guest users, and modify guest access and expiration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Application Rights"->"List Guests". This also
        /// corresponds to legacy BitAppGuestList.
        /// </remarks>
        GuestList = 0x00800000,

        /// <summary>
        /// Right to view general gateway information.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"View".
        /// This also corresponds to legacy BitGatewayDisplay.
        /// </remarks>
        GatewayDisplay = 0x01000000,

        /// <summary>
        /// Right to update general gateway configuration
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"Update".
        /// This also corresponds to legacy BitGatewayUpdate.
        /// </remarks>
        GatewayUpdate = 0x02000000,

        /// <summary>
        /// Right to display the security configuration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"View Security".
        /// This also corresponds to legacy BitServerViewSecurity.
        /// </remarks>
        SecurityView = 0x04000000,

        /// <summary>
        /// Right to encrypt using the server.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Server Rights"->"Server Encryption".
        /// This also corresponds to legacy BitServerEncrypt.
        /// </remarks>
        SecurityEncrypt = 0x08000000,

        /// <summary>
        /// Right to change the administrator attribute of user authorizations.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Server Rights"->"Modify Admin".
        /// This also corresponds to legacy BitServerModifyAdmin.
        /// </remarks>
        ModifyAdmin = 0x10000000,

        /// <summary>
        /// Right to manage Users on the Secure MFP Appliance.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"Manage MFP Secure Users". This also
        /// corresponds to legacy BitMFPUserManagement.
        /// </remarks>
        MfpSecureUserManage = 0x20000000,

        /// <summary>
        /// Right to configure the general gateway configuration.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"Configure the Gateway" and was
        /// added with gateway 2.0.  It corresponds to Gateway2 authority GatewayConfiguration.
        /// </remarks>
        GatewayConfig = 0x40000000,

        /// <summary>
        /// Right to view product log.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"View log".
        /// This also corresponds to legacy BitServerViewLog
        /// </remarks>
        SecurityLog = 0x80000000
    }

    /// <summary>
    /// Enumeration of security authorization rights applicable to general actions rather than object types.  This set corresponds to the subset
    /// of "General authority rights" that are not available in this current release.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<SecurityGeneralAuthority2>))]
    public enum SecurityGeneralAuthority2 : uint
    {
        /// <summary>
        /// No authorization
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Right to view PC activity log for the gateway itself.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"PC Activity Log"
        /// This also corresponds to legacy BitMFPSecureLog, but this legacy authorization was never actually implemented.
        /// </remarks>
        MfpSecureLog = 0x00000001,

        /// <summary>
        /// Right to view the authenticated users (e.g. may not be able to manage them).
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"User Rights"->"View authenticated users". This also
        /// corresponds to legacy BitActiveUserList
        /// </remarks>
        ActiveUser = 0x00000002,

        /// <summary>
        /// Right to view the groups a user belongs to.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"User Rights"->"View Group Membership Information".
        /// It is necessary to control the groups that are available to be granted / assigned when administering
        /// user accounts.  This also corresponds to legacy BitUserGroupMembership but this legacy authorization
        /// was never actually implemented.
        /// </remarks>
        UserGroupMembership = 0x00000004,

        /// <summary>
        /// Right to view mobile connector servers and apple push notification servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Mobile Device Rights"->"View". Corresponds to legacy BitMobileConnectorDisplay
        /// that was never implemented.
        /// </remarks>
        MobileConnectorDisplay = 0x00000008,

        /// <summary>
        /// Right to update mobile connector servers and apple push notification servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Mobile Device Rights"->"Update". Corresponds to legacy BitMobileConnectorUpdate
        /// that was never implemented.
        /// </remarks>
        MobileConnectorUpdate = 0x00000010,

        /// <summary>
        /// Right to view the log of mobile connector and apple push notification servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Mobile Device Rights"->"View log". Corresponds to legacy BitMobileConnectorLog
        /// that was never implemented.
        /// </remarks>
        MobileConnectorLog = 0x00000020,

        /// <summary>
        /// Right to view the encryption key of mobile connector and apple push notification servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Mobile Device Rights"->"View Encryption". Corresponds to legacy BitMobileConnectorEncrypt
        /// that was never implemented.
        /// </remarks>
        MobileConnectorEncrypt = 0x00000040,

        /// <summary>
        /// Right to view Innovate Audit servers
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Innovate Audit Rights"->"View". Corresponds to legacy BitInnovateAuditDisplay
        /// that was never implemented.
        /// </remarks>
        InnovateAuditDisplay = 0x00000080,

        /// <summary>
        /// Right to update Innovate Audit servers
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Innovate Audit Rights"->"Update". Corresponds to legacy BitInnovateAuditUpate
        /// that was never implemented.
        /// </remarks>
        InnovateAuditUpdate = 0x00000100,

        /// <summary>
        /// Right to view the log of InnovateAudit servers
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Innovate Audit Rights"->"View log". Corresponds to legacy BitInnovateAuditLog
        /// that was never implemented.
        /// </remarks>
        InnovateAuditLog = 0x00000200,

        /// <summary>
        /// Right to view the encryption key of Innovate Audit servers.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Innovate Audit Rights"->"View Encryption". Corresponds to legacy BitInnovateAuditEncrypt
        /// that was never implemented.
        /// </remarks>
        InnovateAuditEncrypt = 0x00000400,

        /// <summary>
        /// Right to view the log of the gateway 2.0 itself.
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"Gateway Rights"->"Gateway PC Activity Log". Corresponds to legacy BitGatewayLog
        /// that was never implement.
        /// </remarks>
        GatewayLog = 0x00000800,

        /// <summary>
        /// Right to update user configuration on MFP Secure Appliance
        /// </summary>
        /// <remarks>
        /// This corresponds to Gateway UI "General Rights"->"MFP Secure Rights"->"Update". Corresponds to legacy BitMFPUserUpdate
        /// that was never implemented.
        /// </remarks>
        MfpSecureUserUpdate = 0x00001000
    }

    /// <summary>
    /// Valid permission values and constants.
    /// </summary>
    public static class SecurityGeneralAuthorityConstants
    {
        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) Security Administrator.
        /// </summary>
        public const SecurityGeneralAuthority OldSecurityAdminEquivalent = SecurityGeneralAuthority.ServerDisplay |
            SecurityGeneralAuthority.UserList | SecurityGeneralAuthority.UserAddModDel | SecurityGeneralAuthority.GroupList |
            SecurityGeneralAuthority.GroupAddModDel | SecurityGeneralAuthority.GatewayDisplay |
            SecurityGeneralAuthority.GatewayUpdate | SecurityGeneralAuthority.SecurityView | SecurityGeneralAuthority.SecurityLog;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) Security Administrator.
        /// </summary>
        public const SecurityGeneralAuthority2 OldSecurityAdminEquivalent2 = SecurityGeneralAuthority2.ActiveUser | SecurityGeneralAuthority2.UserGroupMembership;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) Server Administrator.
        /// </summary>
        public const SecurityGeneralAuthority OldServerAdminEquivalent = SecurityGeneralAuthority.ServerDisplay |
            SecurityGeneralAuthority.UserList | SecurityGeneralAuthority.GroupList |
            SecurityGeneralAuthority.GatewayDisplay | SecurityGeneralAuthority.SecurityView | SecurityGeneralAuthority.SecurityEncrypt |
            SecurityGeneralAuthority.ModifyAdmin | SecurityGeneralAuthority.GatewayConfig | SecurityGeneralAuthority.SecurityLog;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) Server Administrator.
        /// </summary>
        public const SecurityGeneralAuthority2 OldServerAdminEquivalent2 = SecurityGeneralAuthority2.ActiveUser;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) MFP Administrator.
        /// </summary>
        public const SecurityGeneralAuthority2 OldMFPDisplayEquivalent2 = SecurityGeneralAuthority2.MfpSecureLog;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) MFP Administrator.
        /// </summary>
        public const SecurityGeneralAuthority OldMFPAdminEquivalent = SecurityGeneralAuthority.MfpSecureUserManage;

        /// <summary>
        /// The set of bits that provide all authorization associated with the legacy (RBAC) MFP User Administrator.
        /// </summary>
        public const SecurityGeneralAuthority2 OldMFPUserGenAuthEquivalent = SecurityGeneralAuthority2.MfpSecureUserUpdate;
    }

    /// <summary>
    /// Valid print server permission values and constants.
    /// </summary>
    public static class SecurityPrintServerAuthorityConstants
    {
        /// <summary>
        /// The set of print server bits associated with the legacy (RBAC) Print Server Administrator.
        /// </summary>
        public const PrintServerAuthority OldPrintServerAdminEquivalent = PrintServerAuthority.ServerEncrypt | PrintServerAuthority.ViewLog;
    }

    /// <summary>
    /// String constants for print server security rule type.
    /// </summary>
    public static class SecurityRuleType
    {
        /// <summary>
        /// A global rule.
        /// </summary>
        public const string Global = "global";

        /// <summary>
        /// A user rule.
        /// </summary>
        public const string User = "user";

        /// <summary>
        /// A group rule.
        /// </summary>
        public const string Group = "group";

        /// <summary>
        /// An application rule.
        /// </summary>
        public const string Application = "application";
    }
}

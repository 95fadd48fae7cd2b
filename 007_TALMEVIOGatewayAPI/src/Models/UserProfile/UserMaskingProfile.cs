using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.VPSX;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's masking profile
    /// </summary>
    public class UserMaskingProfile
    {
        /// <summary>
        /// Specifies which printers will be shown to this user.  Multiple printers can be separated by |\/& characters.
        /// </summary>
        public string PrinterMask { get; set; }

        /// <summary>
        /// Masks which groups this user can see when listing printers
        /// </summary>
        public string GroupMask { get; set; }

        /// <summary>
        /// Masks which print servers this user is able to see when listing printers
        /// </summary>
        public string PrintServerMask { get; set; }

        /// <summary>
        /// Masks which printer statuses this user is able to see when listing printers
        /// </summary>
        public VpsxPrinterStatusMask StatusMask { get; set; }

        /// <summary>
        /// Masks which printer desvice statuses this user is able to see when listing printers
        /// </summary>
        public VpsxDeviceStatusMask DeviceMask { get; set; }

        /// <summary>
        /// Masks which device properties this user can see for printers.
        /// </summary>
        public VpsxDeviceProperties DeviceProperties { get; set; }

        /// <summary>
        /// Visibility of printer location to this user
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Limit the minimum number of output pages this user sees in the Printer list.
        /// </summary>
        public uint OutputQueueMinimum { get; set; }

        /// <summary>
        /// Limit the minimum number of retained pages this user sees in the Printer list.
        /// </summary>
        public uint RetainQueueMinimum { get; set; }

        /// <summary>
        /// Visibility of printer device description to this user
        /// </summary>
        public string DeviceDescriptionMask { get; set; }

        /// <summary>
        /// Visibility of secure printer server(s) to this user
        /// </summary>
        public string SecurePrintServerMask { get; set; }

        /// <summary>
        /// Visibility of printer deployment status to this user.
        /// </summary>
        public MfpDeploymentStatusMask SecurePrintStateMask { get; set; }

        /// <summary>
        /// Masks the workflows present on printers shown to the user
        /// </summary>
        public MfpWorkflowMask MfpWorkflowMask { get; set; }

        /// <summary>
        /// Masks the agents present on printers shown to the user
        /// </summary>
        public string MfpAgentMask { get; set; }

        /// <summary>
        /// Visibility of printer deployment status to this user.
        /// </summary>
        public MfpDeploymentStatusMask SecureScanStateMask { get; set; }

        /// <summary>
        /// Visibility of secure scan server(s) to this user
        /// </summary>
        public string SecureScanServerMask { get; set; }

        /// <summary>
        /// Masks the printer licenses visible to the user
        /// </summary>
        public VpsxPrinterLicense1 LicenseMask1 { get; set; }

        /// <summary>
        /// Masks the printer licenses visible to the user
        /// </summary>
        public VpsxPrinterLicense2 LicenseMask2 { get; set; }

        /// <summary>
        /// Masks the printer licenses visible to the user
        /// </summary>
        public VpsxPrinterLicense3 LicenseMask3 { get; set; }

        /// <summary>
        /// Masks the printer licenses visible to the user
        /// </summary>
        public VpsxPrinterLicense4 LicenseMask4 { get; set; }

        /// <summary>
        /// Masks the printer licenses visible to the user
        /// </summary>
        public uint LicenseMask5 { get; set; }

        /// <summary>
        /// Masks whether the office is visible to the user.
        /// </summary>
        public string AffiliateOfficeMask { get; set; }
    }
}

using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// GetDriverIndex Response
    /// 
    /// This API returns the corresponding PPD index.
    /// 
    /// Responds::
    ///	        version-number	
    ///			status-code	OK, et al
    ///			attributes-charset	
    ///			attributes-natural-language
    ///			status-message
    ///			detailed-status
    ///			DriverIndexGroup
    /// 
    /// If PDM FIXLVL < PDM_IPP_FIXLVL_1_0_7
    /// The PPDIndexGroup is composed of the following items:
    ///				
    ///				VPSXFixLvl 
    ///				PPDIndexKey
    ///				PPDIndexManufacturer
    ///				PPDIndexKey
    ///				PPDIndexNickName
    ///				PPDIndexFileName - W7/2008-R2 and beyond not returned as no PPD files or text compatability
    ///				PPDIndexVersion 
    ///				InstallerCfgFile
    ///				InstallerCfgType
    /// if PDM FIXLVL >= PDM_IPP_FIXLVL_1_0_7 the group is expanded:
    /// 
    ///				VPSXFixLevel
    ///				IndexKey
    ///				PrinterManufacturer
    ///				PrinterModel - if MS Driver is provided as Model replaced by Manufacturer
    ///				PrinterOptions
    ///				InstallPlatform
    ///				InstallVersions
    ///				UploadUser
    ///				UploadHost
    ///				UploadLCID
    ///				UploadLanguage
    ///				UploadOSMajVersion
    ///				UploadOSMinVersion
    ///				UploadTime
    ///				InfFilename
    ///				InfVersion
    ///				InfLangLCIDs
    ///				InfLangTags
    ///				DriverOptions
    ///				DriverCabFile
    ///				DriverCabHash
    /// 
    /// Everything else is ignored
    /// </summary>
    public class GetDriverIndexResponse : Response
    {
        /// <summary>
        /// Create an empty GetDriverIndexResponse.
        /// </summary>
        public GetDriverIndexResponse()
        {
        }

        /// <summary>
        /// This is created once per response and reused for every PrinterAttributes group that is
        /// decoded.
        /// </summary>
        public DriverIndex DriverIndex { get; } = new DriverIndex();
        
        /// <summary>
        /// Get the attribute sets that should be encoded to make up the response message.
        /// </summary>
        /// <returns>The list of attribute sets to encode to make up the response message.</returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> attributeSets = base.GetGroupsToEncode();

            // The index group is appended after the base groups so that encoding follows the same
            // order as the response layout.
            attributeSets.Add(DriverIndex);

            return attributeSets;
        }

        /// <summary>
        /// Creates a Response object by the delimiter tag.
        /// </summary>
        /// <param name="tag">The delimiter tag.</param>
        /// <returns>The response created, or null.</returns>
        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            // Only a PrinterAttributes group is routed into DriverIndex, and other tags go to the
            // base handling.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return DriverIndex;
            }

            return base.CreateGroup(tag);
        }
    }
}

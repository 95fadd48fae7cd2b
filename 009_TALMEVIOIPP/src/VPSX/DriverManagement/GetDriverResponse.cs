using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// This API returns the requested driver.
    /// 
    /// Response::					
    /// 		version-number					
    ///         status-code	OK, et al				
    ///			attributes-charset							
    ///			attributes-natural-language	
    ///         status-message					
    ///         detailed-status					
    ///		When FIXLVL < PDM_IPP_FIXLVL_1_0_7
    ///	        DriverGroup						
    ///		When FIXLVL >= PDM_IPP_FIXLVL_1_0_7
    ///			VPSXFixLvl						
    ///			DriverIndexKey					
    ///			PrinterManufacturer				
    ///			PrinterModel					
    ///			PrinterOptions					
    ///			InstallPlatform					
    ///			InstallVersions					
    ///			UploadHost						
    ///			UploadLCID						
    ///			UploadLanguage					
    ///			UploadOSMajVersion				
    ///			UploadOSMinVersion				
    ///			UploadTime						
    ///			InfFilename						
    ///			InfVersion						
    ///			InfLangTags						
    ///			DriverOptions					
    ///			DriverCabFile					
    ///			DriverCabHash		
    /// </summary>
    public class GetDriverResponse : Response
    {
        /// <summary>
        /// Create an empty GetDriverResponse.
        /// </summary>
        public GetDriverResponse()
        {
        }

        /// <summary>
        /// This single Driver instance receives every PrinterAttributes group that is decoded into
        /// this response.
        /// </summary>
        public Driver Driver { get; } = new Driver();
        
        /// <summary>
        /// Get the attribute sets that should be encoded to make up the response message.
        /// </summary>
        /// <returns>The list of attribute sets to encode to make up the response message.</returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> attributeSets = base.GetGroupsToEncode();

            // The driver group is appended after the base groups, which keeps the encoded order
            // consistent.
            attributeSets.Add(Driver);

            return attributeSets;
        }

        /// <summary>
        /// Creates a Response object by the delimiter tag.
        /// </summary>
        /// <param name="tag">The delimiter tag.</param>
        /// <returns>The response created, or null.</returns>
        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            // A PrinterAttributes tag is mapped to Driver, so the prototypes registered in Driver
            // decide which attributes are read.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return Driver;
            }

            return base.CreateGroup(tag);
        }
    }
}

using TALMEVIO.IPP.Attributes;

using System;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// VPSX GetDriverUsage Request
    /// 
    /// Request returns all of the printer names associated with the specified driver
    /// queue. This version (PDM_IPP_FIXLVL_1_0_7 and higher) of the API takes driver name as a
    /// parameter and returns a group of printer names associated. The group of printer 
    /// names are not associated one to one with the driver names in the request so there might
    /// be repeated printer names in the list.
    /// 
    /// Implements GetUsage all retrieves just the driver names.
    /// 
    /// FIXLVL < PDM_IPP_FIXLVL_1_0_7:
    /// Send::
    ///	    Op-attributes				
    ///		attributes-charset			
    ///		attributes-natural-language	
    ///		printer-uri					
    ///		PPDIndexVersion				
    /// Send::
    ///	    Op-attributes				
    ///		attributes-charset			
    ///		attributes-natural-language	
    ///		printer-uri					
    ///		PDMFixLvl					
    ///		DriverName					
    /// </summary>
    public class GetDriverUsageRequest : BaseServerRequest
    {
        #region Operation Attributes Set Definition

        /// <summary>
        /// Only PDMFixLvl and DriverName are registered; the older PPDIndexVersion field from the
        /// summary has no prototype here.
        /// </summary>
        private sealed class GetDriverUsageOperationAttrSet : ServerOperationAttributeSet
        {
            private static readonly IAttribute[] _prototypes =
            [
                IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
                TextAttribute.Prototype("DriverName", ValueTag.TextNoLang)
            ];

            public GetDriverUsageOperationAttrSet(Uri uri, string? charset = null, string? naturalLang = null) :
                base(uri, charset, naturalLang)
            {
                RegisterPrototypes(_prototypes);
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the GetDriverUsageRequest
        /// </summary>
        /// <param name="uri">The printer URI</param>
        /// <param name="charset">The attribute character set for the request</param>
        /// <param name="naturalLang">The attribute natural language for the request</param>
        public GetDriverUsageRequest(Uri uri, string? charset = null, string? naturalLang = null) : base(
            Operation.VpsxGetDriverUsage, new GetDriverUsageOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// The PDM Fix Level to use when communicating with the PDM, if not set,
        /// the fix level is determined when the connection is made.
        /// </summary>
        public int PDMFixLevel
        {
            // If this was never set, the value comes from GetInt's handling of a missing
            // attribute.
            get => OperationAttributes.GetInt("PDMFixLvl");
            set => OperationAttributes.SetValue("PDMFixLvl", value);
        }

        /// <summary>
        /// The driverName to use for returning the queues using the driver
        /// </summary>
        public string? DriverName
        {
            // The printer names come back in DriverUsage.PrinterNames, and that list may contain
            // repeats.
            get => OperationAttributes.GetText("DriverName");
            set => OperationAttributes.SetValue("DriverName", value);
        }
    }
}

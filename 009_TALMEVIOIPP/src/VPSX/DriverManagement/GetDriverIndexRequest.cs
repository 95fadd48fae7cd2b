using TALMEVIO.IPP.Attributes;

using System;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// VPSX GetDriverIndex Request
    /// 
    /// Request returns all of the Driver indexes in the Driver store
    /// If FIXLVL <PDM_IPP_FIXLVL_1_0_7, PrinterModel must be passed
    /// If FIXLVL >= PDM_IPP_FIXLVL_1_0_7, DriverName and Platform must be passed
    /// 
    /// Send::
    ///	        Op-attributes				
    ///			attributes-charset			
    ///			attributes-natural-language	
    ///			printer-uri					
    ///			Optionally:
    ///			PDMFixLvl					(integer)
    ///			PrinterModel				(name) - deprecated as of PDMFixLvl PDM_IPP_FIXLVL_1_0_7
    /// 		and then in PDMFixLvl PDM_IPP_FIXLVL_1_0_7
    /// 		DriverName					(name)
    ///			Platform					(name)
    /// </summary>
    public class GetDriverIndexRequest : BaseServerRequest
    {
        #region Operation Attributes Set Definition

        /// <summary>
        /// Prototypes are registered for the newer fields, PDMFixLvl, DriverName and Platform; the
        /// older PrinterModel field described above has no prototype here.
        /// </summary>
        private sealed class GetDriverIndexOperationAttrSet : ServerOperationAttributeSet
        {
            /// <summary>
            /// Each name must match the accessor keys below exactly.
            /// </summary>
            private static readonly IAttribute[] _prototypes =
            [
                IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
                TextAttribute.Prototype("DriverName", ValueTag.TextNoLang),
                TextAttribute.Prototype("Platform", ValueTag.TextNoLang)
            ];

            public GetDriverIndexOperationAttrSet(Uri uri, string? charset = null, string? naturalLang = null) :
                base(uri, charset, naturalLang)
            {
                RegisterPrototypes(_prototypes);
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the GetDriverIndexRequest
        /// </summary>
        /// <param name="uri">The printer URI</param>
        /// <param name="charset">The attribute character set for the request</param>
        /// <param name="naturalLang">The attribute natural language for the request</param>
        public GetDriverIndexRequest(Uri uri, string? charset = null, string? naturalLang = null) : base(
            Operation.VpsxGetDriverIndex, new GetDriverIndexOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// The PDM Fix Level to use when communicating with the PDM, if not set,
        /// the fix level is determined when the connection is made.
        /// </summary>
        public int PDMFixLevel
        {
            // If this was never set, the getter returns whatever GetInt gives for a missing
            // attribute.
            get => OperationAttributes.GetInt("PDMFixLvl");
            set => OperationAttributes.SetValue("PDMFixLvl", value);
        }

        /// <summary>
        /// The driver name for the driver to return (e.g The driver returns
        /// from VPSX are named with the convention, <printer operating system>,<OS version>
        /// So a valid driver name value might look like, "physics,2.2"
        /// </summary>
        public string? DriverName
        {
            // The value is sent as plain text, for example "physics,2.2", and the comma inside it
            // is not split.
            get => OperationAttributes.GetText("DriverName");
            set => OperationAttributes.SetValue("DriverName", value);
        }

        /// <summary>
        /// The platform name, e.g. winnt_x86_2
        /// </summary>
        public string? Platform
        {
            get => OperationAttributes.GetText("Platform");
            set => OperationAttributes.SetValue("Platform", value);
        }
    }
}

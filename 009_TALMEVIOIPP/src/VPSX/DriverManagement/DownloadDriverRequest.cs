using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// VPSX Download Driver Request
    /// 
    /// Used to request a download of a driver from an external source
    ///
    /// For Driver Management PDM version prior to PDM_IPP_FIXLVL_1_0_7
    /// Send::
    ///	    Op-attributes				
    ///      attributes-charset			
    ///      attributes-natural-language	
    ///      printer-uri					
    ///     PrinterModel					
    ///     PrinterOptions	
    ///     InstallPlatform
    ///     InstallOSMajVersion
    ///     InstallOSMinVersion
    ///     InstallOSProdType
    ///     InstallOSProdSuite
    ///     InstallUser
    ///     InstallHost
    ///     InstallLCID
    ///	Everything else is ignored
    /// </summary>
    public class DownloadDriverRequest : BaseServerRequest
    {
        #region Operation Attributes Set Definition

        /// <summary>
        /// Declares the extra operation attributes for this request on top of those the server
        /// attribute set already carries, such as charset, natural language and printer URI.
        /// </summary>
        private sealed class DownloadDriverOperationAttrSet : ServerOperationAttributeSet
        {
            /// <summary>
            /// Each name here must match the key used by the property accessors below exactly,
            /// because a setter or getter whose name has no prototype has nothing registered to
            /// hold its value.
            /// </summary>
            private static readonly IAttribute[] _prototypes =
            [
                TextAttribute.Prototype("PrinterModel", ValueTag.TextNoLang),
                TextAttribute.Prototype("PrinterOptions", ValueTag.TextNoLang),
                TextAttribute.Prototype("InstallPlatform", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("InstallOSMajVersion", ValueTag.Integer),
                IntegerAttribute.Prototype("InstallOSMinVersion", ValueTag.Integer),
                IntegerAttribute.Prototype("InstallOSProdType", ValueTag.Integer),
                IntegerAttribute.Prototype("InstallOSProdSuite", ValueTag.Integer),
                TextAttribute.Prototype("InstallUser", ValueTag.TextNoLang),
                TextAttribute.Prototype("InstallHost", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("InstallLCID", ValueTag.Integer)
            ];

            /// <summary>
            /// A null charset or natural language is passed straight to the base set, which chooses
            /// what to do with the missing value.
            /// </summary>
            public DownloadDriverOperationAttrSet(Uri uri, string? charset = null, string? natLang = null) :
                base(uri, charset, natLang)
            {
                // This registration must run inside the constructor, so every instance can accept
                // the VPSX-specific attributes before any property setter is called.
                RegisterPrototypes(_prototypes);
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the DownloadDriverRequest
        /// </summary>
        /// <param name="uri">The printer URI</param>
        /// <param name="charset">The attribute character set for the request</param>
        /// <param name="naturalLang">The attribute natural language for the request</param>
        public DownloadDriverRequest(Uri uri, string? charset = null, string? naturalLang = null) : base(
            Operation.VpsxDownloadDriver, new DownloadDriverOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// The Driver name, e.g. HP Officejet 300
        /// </summary>
        public string? DriverName
        {
            // The wire name is PrinterModel even though the property is called DriverName, so
            // renaming either side breaks the link between them.
            get => OperationAttributes.GetText("PrinterModel");
            set => OperationAttributes.SetValue("PrinterModel", value);
        }

        /// <summary>
        /// The Driver Options, e.g. NA_Duplex
        /// </summary>
        public string? DriverOptionsName
        {
            // The wire name PrinterOptions backs the DriverOptionsName property.
            get => OperationAttributes.GetText("PrinterOptions");
            set => OperationAttributes.SetValue("PrinterOptions", value);
        }

        /// <summary>
        /// The install platform for the driver, e.g. winnt_x86_3
        /// </summary>
        public string? InstallPlatform
        {
            get => OperationAttributes.GetText("InstallPlatform");
            set => OperationAttributes.SetValue("InstallPlatform", value);
        }

        /// <summary>
        /// The OS major version to load
        /// </summary>
        public int InstallOSMajorVersion
        {
            // The property is named InstallOSMajorVersion but the wire key is the abbreviated
            // InstallOSMajVersion, and the same shortening applies to the three integer properties
            // that follow.
            get => OperationAttributes.GetInt("InstallOSMajVersion");
            set => OperationAttributes.SetValue("InstallOSMajVersion", value);
        }

        /// <summary>
        /// The OS minor version to load
        /// </summary>
        public int InstallOSMinorVersion
        {
            get => OperationAttributes.GetInt("InstallOSMinVersion");
            set => OperationAttributes.SetValue("InstallOSMinVersion", value);
        }

        /// <summary>
        /// Product type to load
        /// </summary>
        public int InstallOSProductType
        {
            get => OperationAttributes.GetInt("InstallOSProdType");
            set => OperationAttributes.SetValue("InstallOSProdType", value);
        }

        /// <summary>
        /// Product suite to load
        /// </summary>
        public int InstallOSProductSuite
        {
            get => OperationAttributes.GetInt("InstallOSProdSuite");
            set => OperationAttributes.SetValue("InstallOSProdSuite", value);
        }

        /// <summary>
        /// The install user requesting the driver
        /// </summary>
        public string? InstallUser
        {
            get => OperationAttributes.GetText("InstallUser");
            set => OperationAttributes.SetValue("InstallUser", value);
        }

        /// <summary>
        /// The install host requesting the driver
        /// </summary>
        public string? InstallHost
        {
            get => OperationAttributes.GetText("InstallHost");
            set => OperationAttributes.SetValue("InstallHost", value);
        }

        /// <summary>
        /// The install driver language ID for the requesting client
        /// </summary>
        public int InstallLCID
        {
            // This is an integer locale identifier and not a language tag string.
            get => OperationAttributes.GetInt("InstallLCID");
            set => OperationAttributes.SetValue("InstallLCID", value);
        }
    }
}

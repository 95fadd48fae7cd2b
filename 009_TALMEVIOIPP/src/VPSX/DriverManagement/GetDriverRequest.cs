using TALMEVIO.IPP.Attributes;

using System;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// GetDriver Request
    /// 
    /// Used to get the driver corresponding to the returned bundle ID. 
    /// This API returns the requested driver.
    /// 
    /// For Driver Management PDM version prior to PDM_IPP_FIXLVL_1_0_7
    /// Send::
    ///			Op-attributes				
    ///			attributes-charset			
    ///			attributes-natural-language	
    ///			printer-uri					
    ///			PDMFixLvl					(integer)
    ///			PPDIndexVersion				(name)
    ///			PPDIndexKey					(text)
    ///			PrinterModel				(name)
    ///			PrinterOptions				(name)
    ///			LCID						(integer)
    ///			OSMajVersion				(integer)
    ///			OSMinVersion				(integer)
    ///			OSProdType					(integer)
    ///			OSProdSuite					(integer)
    ///			User						(name)
    ///			Host						(name)
    /// </summary>
    public class GetDriverRequest : BaseServerRequest
    {
        #region Operation Attributes Set Definition

        /// <summary>
        /// The names registered here, such as DriverIndexKey, Platform, User and Host, differ from
        /// the older layout in the class summary, and only these names have accessors.
        /// </summary>
        private sealed class GetDriverOperationAttrSet : ServerOperationAttributeSet
        {
            /// <summary>
            /// Every accessor key below must appear in this list.
            /// </summary>
            private static readonly IAttribute[] _prototypes =
            [
                IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
                TextAttribute.Prototype("DriverIndexKey", ValueTag.TextNoLang),
                TextAttribute.Prototype("Platform", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("OSMajVersion", ValueTag.Integer),
                IntegerAttribute.Prototype("OSMinVersion", ValueTag.Integer),
                IntegerAttribute.Prototype("OSProdType", ValueTag.Integer),
                IntegerAttribute.Prototype("OSProdSuite", ValueTag.Integer),
                IntegerAttribute.Prototype("LCID", ValueTag.Integer),
                TextAttribute.Prototype("User", ValueTag.TextNoLang),
                TextAttribute.Prototype("Host", ValueTag.TextNoLang)
            ];

            public GetDriverOperationAttrSet(Uri uri, string? charset = null, string? natLang = null) :
                base(uri, charset, natLang)
            {
                RegisterPrototypes(_prototypes);
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the GetDriverRequest
        /// </summary>
        /// <param name="uri">The printer URI</param>
        /// <param name="charset">The attribute character set for the request</param>
        /// <param name="naturalLang">The attribute natural language for the request</param>
        public GetDriverRequest(Uri uri, string? charset = null, string? naturalLang = null) : base(
            Operation.VpsxGetDriver, new GetDriverOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// The PDM Fix Level to use when communicating with the PDM, if not set,
        /// the fix level is determined when the connection is made.
        /// </summary>
        public int PDMFixLevel
        {
            get => OperationAttributes.GetInt("PDMFixLvl");
            set => OperationAttributes.SetValue("PDMFixLvl", value);
        }

        /// <summary>
        /// The PPD index provided by VPSX for the driver to return (This is typically
        /// provided by the VPSX as driver index key)
        /// </summary>
        public string? DriverIndexKey
        {
            // The key normally comes from a DriverIndex returned by GetDriverIndex.
            get => OperationAttributes.GetText("DriverIndexKey");
            set => OperationAttributes.SetValue("DriverIndexKey", value);
        }

        /// <summary>
        /// The platform name, e.g. winnt_x86_2
        /// </summary>
        public string? Platform
        {
            get => OperationAttributes.GetText("Platform");
            set => OperationAttributes.SetValue("Platform", value);
        }

        /// <summary>
        /// The OS major version to load
        /// </summary>
        public int OSMajorVersion
        {
            get => OperationAttributes.GetInt("OSMajVersion");
            set => OperationAttributes.SetValue("OSMajVersion", value);
        }

        /// <summary>
        /// The OS minor version to load
        /// </summary>
        public int OSMinorVersion
        {
            get => OperationAttributes.GetInt("OSMinVersion");
            set => OperationAttributes.SetValue("OSMinVersion", value);
        }

        /// <summary>
        /// Product type to load
        /// </summary>
        public int OSProdType
        {
            get => OperationAttributes.GetInt("OSProdType");
            set => OperationAttributes.SetValue("OSProdType", value);
        }

        /// <summary>
        /// Product suite to load
        /// </summary>
        public int OSProdSuite
        {
            get => OperationAttributes.GetInt("OSProdSuite");
            set => OperationAttributes.SetValue("OSProdSuite", value);
        }

        /// <summary>
        /// The install driver language ID for the requesting client
        /// </summary>
        public int LCID
        {
            // The wire names are the bare LCID, User and Host, unlike the Install-prefixed names
            // that DownloadDriverRequest uses.
            get => OperationAttributes.GetInt("LCID");
            set => OperationAttributes.SetValue("LCID", value);
        }

        /// <summary>
        /// The user requesting the driver
        /// </summary>
        public string? User
        {
            get => OperationAttributes.GetText("User");
            set => OperationAttributes.SetValue("User", value);
        }

        /// <summary>
        /// The host requesting the driver
        /// </summary>
        public string? Host
        {
            get => OperationAttributes.GetText("Host");
            set => OperationAttributes.SetValue("Host", value);
        }
    }
}

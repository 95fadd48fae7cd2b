/*
 * Builds the operation request that asks for a printer's driver install information, sending the
 * client's platform, OS version figures, locale, user and host as operation attributes. Each
 * property other than PDMVersion reads and writes the request's OperationAttributes under a short
 * wire name, and a private nested attribute set registers those names with their value tags. The
 * string keys in the properties must match the prototype list exactly, because nothing else ties
 * the two together.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX.Version;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class GetPrinterDriverInfoRequest : BasePrinterRequest
    {
        /// <summary>
        /// The operation code sent is Operation.VpsxGetPrinterInstallInfo. Each request builds its
        /// own nested attribute set from uri, charset and naturalLang and passes it to the base as
        /// the operation attributes.
        /// </summary>
        public GetPrinterDriverInfoRequest(Uri uri, string charset = null, string naturalLang = null)
          : base(Operation.VpsxGetPrinterInstallInfo, (PrinterOperationAttributeSet) new GetPrinterDriverInfoRequest.GetPrinterDriverInfoReqOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// Wraps PDMFixLevel. The getter builds a new VpsxVersion from the stored integer on every
        /// read. The setter stores value.ToInt(), or 0 when value is null, so assigning null and
        /// then reading gives a version built from 0.
        /// </summary>
        public VpsxVersion PDMVersion
        {
            get => new VpsxVersion(this.PDMFixLevel);
            set => this.PDMFixLevel = value?.ToInt() ?? 0;
        }

        /// <summary>
        /// Reads pass 0 as the fallback to GetInt. PDMVersion uses this same attribute, so setting
        /// either property replaces the other's value.
        /// </summary>
        public int PDMFixLevel
        {
            get => this.OperationAttributes.GetInt("PDMFixLvl", 0);
            set => this.OperationAttributes.SetValue("PDMFixLvl", (object) value);
        }

        public int InfoLevel
        {
            get => this.OperationAttributes.GetInt("InfoLevel", 0);
            set => this.OperationAttributes.SetValue("InfoLevel", (object) value);
        }

        /// <summary>
        /// Text attributes are read with GetText, and the prototype list gives them the TextNoLang
        /// tag.
        /// </summary>
        public string Platform
        {
            get => this.OperationAttributes.GetText("Platform");
            set => this.OperationAttributes.SetValue("Platform", (object) value);
        }

        public int OSMajorVersion
        {
            get => this.OperationAttributes.GetInt("OSMajVersion", 0);
            set => this.OperationAttributes.SetValue("OSMajVersion", (object) value);
        }

        public int OSMinorVersion
        {
            get => this.OperationAttributes.GetInt("OSMinVersion", 0);
            set => this.OperationAttributes.SetValue("OSMinVersion", (object) value);
        }

        public int OSProductType
        {
            get => this.OperationAttributes.GetInt("OSProdType", 0);
            set => this.OperationAttributes.SetValue("OSProdType", (object) value);
        }

        public int OSProductSuite
        {
            get => this.OperationAttributes.GetInt("OSProdSuite", 0);
            set => this.OperationAttributes.SetValue("OSProdSuite", (object) value);
        }

        public int LCID
        {
            get => this.OperationAttributes.GetInt("LCID", 0);
            set => this.OperationAttributes.SetValue("LCID", (object) value);
        }

        public string User
        {
            get => this.OperationAttributes.GetText("User");
            set => this.OperationAttributes.SetValue("User", (object) value);
        }

        public string Host
        {
            get => this.OperationAttributes.GetText("Host");
            set => this.OperationAttributes.SetValue("Host", (object) value);
        }

        private sealed class GetPrinterDriverInfoReqOperationAttrSet : PrinterOperationAttributeSet
        {
            public GetPrinterDriverInfoReqOperationAttrSet(
              Uri uri,
              string charset = null,
              string naturalLang = null)
              : base(uri, charset, naturalLang)
            {
                this.RegisterPrototypes(GetPrinterDriverInfoRequest.GetPrinterDriverInfoReqOperationAttrSet._prototypes);
            }

            /// <summary>
            /// Static and shared by every instance, with ten entries, one for each wire name used
            /// above; PDMVersion reuses "PDMFixLvl". The declared size must equal the entry count
            /// or the initializer will not compile.
            /// </summary>
            private static readonly IAttribute[] _prototypes = new IAttribute[10]
            {
        (IAttribute) IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
        (IAttribute) IntegerAttribute.Prototype("InfoLevel", ValueTag.Integer),
        (IAttribute) TextAttribute.Prototype("Platform", ValueTag.TextNoLang),
        (IAttribute) IntegerAttribute.Prototype("OSMajVersion", ValueTag.Integer),
        (IAttribute) IntegerAttribute.Prototype("OSMinVersion", ValueTag.Integer),
        (IAttribute) IntegerAttribute.Prototype("OSProdType", ValueTag.Integer),
        (IAttribute) IntegerAttribute.Prototype("OSProdSuite", ValueTag.Integer),
        (IAttribute) IntegerAttribute.Prototype("LCID", ValueTag.Integer),
        (IAttribute) TextAttribute.Prototype("User", ValueTag.TextNoLang),
        (IAttribute) TextAttribute.Prototype("Host", ValueTag.TextNoLang)
            };
        }
    }
}

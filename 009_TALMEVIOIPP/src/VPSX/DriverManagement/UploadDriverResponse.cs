/*
 * Models the server's reply to a driver upload: a response whose operation attributes hold a list
 * of driver index keys, a cab file name and a fix level, all registered by a nested attribute set.
 * GetVpsxVersion turns that fix level into a VpsxVersion.
 */
using System.Collections.Generic;
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.Version;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class UploadDriverResponse : Response
    {
        public UploadDriverResponse() 
            : base(new UploadDriverRspOperationAttrSet())
        {
        }

        /// <summary>
        /// Exposed as DriverIndex, but read from and written to the "DriverIndexKey" attribute.
        /// </summary>
        public IReadOnlyList<string> DriverIndex
        {
            get { return OperationAttributes.GetTextList("DriverIndexKey"); }
            set { OperationAttributes.SetValue("DriverIndexKey", value); }
        }

        public string DriverCabFile
        {
            get { return OperationAttributes.GetText("DriverCabFile"); }
            set { OperationAttributes.SetValue("DriverCabFile", value); }
        }

        public int VPSXFixLevel
        {
            get { return OperationAttributes.GetInt("VPSXFixLvl", 0); }
            set { OperationAttributes.SetValue("VPSXFixLvl", value); }
        }

        /// <summary>
        /// Builds a new VpsxVersion on each call from VPSXFixLevel, which reads 0 when the reply
        /// carries no fix level.
        /// </summary>
        public VpsxVersion GetVpsxVersion()
        {
            return new VpsxVersion(VPSXFixLevel);
        }
        /// <summary>
        /// Passes null for both base constructor arguments and registers only the three reply names
        /// used by the properties above.
        /// </summary>
        internal sealed class UploadDriverRspOperationAttrSet : TALMEVIO.IPP.Attributes.OperationAttributeSet
        {
            public UploadDriverRspOperationAttrSet() 
                : base(null, null)
            {
                RegisterPrototypes(_prototypes);
            }

            private static readonly TALMEVIO.IPP.Attributes.IAttribute[] _prototypes = new TALMEVIO.IPP.Attributes.IAttribute[] {
                TALMEVIO.IPP.Attributes.TextListAttribute.Prototype("DriverIndexKey"),
                TALMEVIO.IPP.Attributes.TextAttribute.Prototype("DriverCabFile"),
                TALMEVIO.IPP.Attributes.IntegerAttribute.Prototype("VPSXFixLvl"),
            };
            
        }
    }

}

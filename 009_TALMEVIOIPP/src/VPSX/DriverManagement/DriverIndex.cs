using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX.Version;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// An attribute set containing the metadata for a DriverIndex supported by VPSX
    /// </summary>
    public class DriverIndex : PrinterAttributeSet
    {
        /// <summary>
        /// The registered attribute prototype definitions that exist in this attribute set.
        /// </summary>
        private static readonly IAttribute[] _prototypes =
        [
            IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
            TextAttribute.Prototype("DriverIndexKey", ValueTag.TextNoLang)
        ];

        /// <summary>
        /// Create the attribute set containing the VPSX driver index metadata.
        /// </summary>
        public DriverIndex()
        {
            // This set registers only the fix level and the index key, so any other attributes the
            // server sends in this group are not exposed through typed properties.
            RegisterPrototypes(_prototypes);
        }

        /// <summary>
        /// The VPSX Fix Level as a 6 digit number representing two digits for Year, Month, and Day,
        /// based on the sum of a given Fix date with prior fix dates. For example, the Fix level
        /// for Jan 2, 2008 with no prior Fixes is 080102. Similarly, the Fix level for Feb 5,
        /// 2011 would be 200506 if the Apr 14, 2008 Fix level had been applied, their sum being
        /// 080102 + 120404, which equals 200506.
        /// </summary>
        public int VpsxFixLevel
        {
            get => GetInt("VPSXFixLvl");
            set => SetValue("VPSXFixLvl", value);
        }

        /// <summary>
        /// The Driver Index as a VPSXVersion
        /// </summary>
        /// <returns></returns>
        public VpsxVersion GetVpsxVersion()
        {
            // This reads the raw attribute, which is the same value VpsxFixLevel returns, and then
            // wraps it for version comparisons.
            return new VpsxVersion(GetInt("VPSXFixLvl"));
        }

        /// <summary>
        /// Gets or sets a string that uniquely identifies a printer driver within a given version.
        /// </summary>
        public string? DriverIndexKey
        {
            get => GetText("DriverIndexKey");
            set => SetValue("DriverIndexKey", value);
        }
    }
}

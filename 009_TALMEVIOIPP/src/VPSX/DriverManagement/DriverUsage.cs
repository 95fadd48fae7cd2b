using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Buffers;
using TALMEVIO.IPP.VPSX.Version;
using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// An attribute set containing the metadata for a driver usage.
    /// </summary>
    public class DriverUsage : PrinterAttributeSet
    {
        /// <summary>
        /// The registered attribute prototype definitions that exist in this attribute set.
        /// </summary>
        private static readonly IAttribute[] _prototypes =
        [
            IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
            TextListAttribute.Prototype("PrinterName", ValueTag.TextNoLang)
        ];

        /// <summary>
        /// Create the VPSX driver usage.
        /// </summary>
        public DriverUsage()
        {
            // This set registers only the fix level and printer names, so other attributes in the
            // usage group are not exposed as properties.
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
        /// The Driver Usage as a VPSXVersion
        /// </summary>
        /// <returns></returns>
        public VpsxVersion GetVpsxVersion()
        {
            // An absent fix level produces whatever GetInt returns for a missing attribute, which
            // is then passed into VpsxVersion.
            return new VpsxVersion(VpsxFixLevel);
        }

        /// <summary>
        /// Gets or sets the list of names of the printer queues using this driver.
        /// </summary>
        public IReadOnlyList<string>? PrinterNames
        {
            // The wire name is the singular PrinterName, and repeated values are collected into
            // the list; the list can contain duplicate names.
            get => GetTextList("PrinterName");
            set => SetValue("PrinterName", value);
        }
    }
}

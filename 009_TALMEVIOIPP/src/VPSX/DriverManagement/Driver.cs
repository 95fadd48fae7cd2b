using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// An attribute set containing the metadata for a Driver supported by VPSX
    /// </summary>
    public class Driver : PrinterAttributeSet
    {
        /// <summary>
        /// The registered attribute prototype definitions that exist in this attribute set.
        /// </summary>
        private static IAttribute[] _prototypes =
        [
            IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
            TextAttribute.Prototype("IndexKey", ValueTag.TextNoLang),
            TextAttribute.Prototype("PrinterManufacturer", ValueTag.TextNoLang),
            TextAttribute.Prototype("PrinterModel", ValueTag.TextNoLang),
            TextAttribute.Prototype("PrinterOptions", ValueTag.TextNoLang),
            TextAttribute.Prototype("InstallPlatform", ValueTag.TextNoLang),
            TextAttribute.Prototype("InstallVersions", ValueTag.TextNoLang),
            TextAttribute.Prototype("UploadUser", ValueTag.TextNoLang),
            TextAttribute.Prototype("UploadHost", ValueTag.TextNoLang),
            IntegerAttribute.Prototype("UploadLCID", ValueTag.Integer),
            TextAttribute.Prototype("UploadLanguage", ValueTag.TextNoLang),
            IntegerAttribute.Prototype("UploadOSMajVersion", ValueTag.Integer),
            IntegerAttribute.Prototype("UploadOSMinVersion", ValueTag.Integer),
            IntegerAttribute.Prototype("UploadTime", ValueTag.Integer),
            TextAttribute.Prototype("InfFilename", ValueTag.TextNoLang),
            TextAttribute.Prototype("InfVersion", ValueTag.TextNoLang),
            IntegerListAttribute.Prototype("InfLangLCIDs", ValueTag.Integer),
            TextListAttribute.Prototype("InfLangTags", ValueTag.TextNoLang),
            IntegerAttribute.Prototype("DriverOptions", ValueTag.Integer),
            TextAttribute.Prototype("DriverCabFile", ValueTag.TextNoLang),
            IntegerAttribute.Prototype("DriverCabHash", ValueTag.Integer)
        ];

        /// <summary>
        /// Create the VPSX Installable Driver.
        /// </summary>
        public Driver()
        {
            // The prototypes must be registered in the constructor so that the PrinterAttributes
            // group decoded by GetDriverResponse maps onto these typed properties.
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
            // The fix level is a plain integer, so leading zeros are dropped; a fix level written
            // as 080102 is stored as 80102.
            get => GetInt("VPSXFixLvl");
            set => SetValue("VPSXFixLvl", value);
        }

        /// <summary>
        /// Gets or sets a string that uniquely identifies a PPD driver within a given version.
        /// The printer driver key is unique only within its version (for example, the printer
        /// drivers on version 2.2 might be 22.00_XE, 22.01_XE and so forth). To obtain the unique
        /// printer driver for a given version, use both the PPDIndexVersion and PPDIndexKey together.
        /// W7/2008-R2 and beyond the capability is provided, but driver installation is not (see Appendix S)
        /// </summary>
        public string? IndexKey
        {
            get => GetText("IndexKey");
            set => SetValue("IndexKey", value);
        }

        /// <summary>
        /// Gets or sets the manufacturer of the printer.
        /// </summary>
        public string? PrinterManufacturer
        {
            get => GetText("PrinterManufacturer");
            set => SetValue("PrinterManufacturer", value);
        }

        /// <summary>
        /// Gets or sets the printer model.
        /// </summary>
        public string? PrinterModel
        {
            get => GetText("PrinterModel");
            set => SetValue("PrinterModel", value);
        }

        /// <summary>
        /// Gets or sets the printer options.
        /// </summary>
        public string? PrinterOptions
        {
            get => GetText("PrinterOptions");
            set => SetValue("PrinterOptions", value);
        }

        /// <summary>
        /// Gets or sets the platform assigned to this printer driver installer.
        /// 
        /// Maps to Platform from the VPSX GetPPD API
        /// 
        /// W7/2008-R2 and beyond the platform value is a string composition of various suppored
        /// Microsoft operation system platform, including any bit support architecture found
        /// for that platform.
        /// </summary>
        public string? InstallPlatform
        {
            get => GetText("InstallPlatform");
            set => SetValue("InstallPlatform", value);
        }

        /// <summary>
        /// Gets or sets the platforms on the client from which the driver was uploaded. 
        /// </summary>
        public string? InstallVersions
        {
            get => GetText("InstallVersions");
            set => SetValue("InstallVersions", value);
        }

        /// <summary>
        /// Gets or sets the upload user that has uploaded the printer driver installer.
        /// </summary>
        public string? UploadUser
        {
            get => GetText("UploadUser");
            set => SetValue("UploadUser", value);
        }

        /// <summary>
        /// Gets or sets the host that has uploaded the printer driver installer.
        /// </summary>
        public string? UploadHost
        {
            get => GetText("UploadHost");
            set => SetValue("UploadHost", value);
        }

        /// <summary>
        /// Gets or sets the language ID (LCID) for the uploaded printer driver.
        /// </summary>
        public int UploadLCID
        {
            get => GetInt("UploadLCID");
            set => SetValue("UploadLCID", value);
        }

        /// <summary>
        /// Gets or sets the uploaded language ID string (e.g. English) for the driver.
        /// </summary>
        public string? UploadLanguage
        {
            get => GetText("UploadLanguage");
            set => SetValue("UploadLanguage", value);
        }

        /// <summary>
        /// Gets or sets the OS major version from the uploaded platform OS version.
        /// </summary>
        public int UploadOSMajorVersion
        {
            get => GetInt("UploadOSMajVersion");
            set => SetValue("UploadOSMajVersion", value);
        }

        /// <summary>
        /// Gets or sets the OS minor version from the uploaded platform OS version.
        /// </summary>
        public int UploadOSMinorVersion
        {
            get => GetInt("UploadOSMinVersion");
            set => SetValue("UploadOSMinVersion", value);
        }

        /// <summary>
        /// Gets or sets the time (in seconds) since the Unix epoch (1970-01-01T00:00:00.0Z), when
        /// this printer driver was uploaded.
        /// </summary>
        public int UploadTime
        {
            // This is a signed 32-bit count of seconds, so it cannot represent times after
            // 2038-01-19.
            get => GetInt("UploadTime");
            set => SetValue("UploadTime", value);
        }

        /// <summary>
        /// Gets or sets the filename of the INF file within this printer driver.
        /// </summary>
        public string? InfFilename
        {
            get => GetText("InfFilename");
            set => SetValue("InfFilename", value);
        }

        /// <summary>
        /// Gets or sets the INF version within this printer driver.
        /// </summary>
        public string? InfVersion
        {
            get => GetText("InfVersion");
            set => SetValue("InfVersion", value);
        }

        /// <summary>
        /// Gets or sets the list of Language IDs (LCIDs) supported by this printer driver.
        /// </summary>

        public IReadOnlyList<int>? InfLanguageLCIDs
        {
            // This is a list attribute, so several integer values under the same name are
            // collected into one list, and the getter may return null when the attribute was
            // absent.
            get => GetIntList("InfLangLCIDs");
            set => SetValue("InfLangLCIDs", value);
        }

        /// <summary>
        /// Gets or sets the list of Language codes supported by this printer driver.
        /// </summary>
        public IReadOnlyList<string>? InfLanguageTags
        {
            get => GetTextList("InfLangTags");
            set => SetValue("InfLangTags", value);
        }

        /// <summary>
        /// Gets or sets the driver options
        /// </summary>
        public int DriverOptions
        {
            get => GetInt("DriverOptions");
            set => SetValue("DriverOptions", value);
        }

        /// <summary>
        /// Gets or sets the name of the driver CAB file, if found.
        /// </summary>
        public string? DriverCabFile
        {
            get => GetText("DriverCabFile");
            set => SetValue("DriverCabFile", value);
        }

        /// <summary>
        /// Gets or sets the hash of the driver CAB file.
        /// </summary>
        public int DriverCabHash
        {
            // The hash is read as a 32-bit integer, so it must be compared as a value and not as a
            // hex string.
            get => GetInt("DriverCabHash");
            set => SetValue("DriverCabHash", value);
        }
    }
}

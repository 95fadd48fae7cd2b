/*
 * Holds one printer's VPSX attributes as a typed view over an attribute set. A static table of
 * prototypes, registered by each new instance, fixes the name and value kind of every key. Most
 * keys are text without language; VpsxIntegerAttribute is used for the job counts and
 * VpsxBooleanAttribute for the color, duplex and staple flags. Each property reads and writes one
 * of those keys by its literal name. If a key string is changed in a property but not in the
 * table, or the reverse, the two no longer name the same attribute.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.VPSX
{
    public class Printer : PrinterAttributeSet
    {
        /// <summary>
        /// Shared by all instances and only read. A key used by a property but not listed here has
        /// no prototype to give it a value kind, so a new attribute needs an entry here as well as
        /// a property.
        /// </summary>
        private static readonly IAttribute[] Prototypes = [
            // Basic printer info attributes
            TextAttribute.Prototype("prtr-uri", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-name", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-long-name", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-status", ValueTag.TextNoLang),
            VpsxIntegerAttribute.Prototype("prtr-queued-jobs"),
            VpsxIntegerAttribute.Prototype("prtr-retained-jobs"),
            TextAttribute.Prototype("prtr-status-info", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-location", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-contact", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-dept", ValueTag.TextNoLang),
            VpsxBooleanAttribute.Prototype("prtr-color"),
            VpsxBooleanAttribute.Prototype("prtr-duplex"),
            VpsxBooleanAttribute.Prototype("prtr-staple"),
            TextAttribute.Prototype("prtr-group", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-driver", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-driver-options", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-dns-name", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-ip-address", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-udata1", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-udata2", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-udata3", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-udata4", ValueTag.TextNoLang),
            // Device-specific attributes
            TextAttribute.Prototype("prtr-devtype", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-dev-desc", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-devmodel", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-devuser", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-devpass", ValueTag.TextNoLang),
            // MFP attributes
            TextAttribute.Prototype("prtr-mfpagent", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfprmtnet", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpserver", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpstate", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpscan", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpscanaddon", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpscanpro", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpscanserver", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpscanstate", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpwflows", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-mfpxtaddr", ValueTag.TextNoLang),
            TextAttribute.Prototype("prtr-notouchrelease", ValueTag.TextNoLang),
            
            // Fix level for versioning
            TextAttribute.Prototype("prtr-fixlevel", ValueTag.TextNoLang)
        ];

        public Printer()
        {
            // Runs on every construction, so each instance starts with the same prototypes. That
            // includes the one Printer per group that PrinterListResponse creates.
            RegisterPrototypes(Prototypes);
        }

        // Basic printer info attributes
        public string? Uri
        {
            // Text under prtr-uri. ToString returns this value, so setting it changes how the
            // printer renders as a string.
            get => GetText("prtr-uri");
            set => SetValue("prtr-uri", value);
        }
        /// <summary>
        /// prtr-name and prtr-long-name are separate keys, so setting Name leaves LongName
        /// untouched.
        /// </summary>
        public string? Name
        {
            get => GetText("prtr-name");
            set => SetValue("prtr-name", value);
        }
        public string? LongName
        {
            get => GetText("prtr-long-name");
            set => SetValue("prtr-long-name", value);
        }
        public string? Status
        {
            get => GetText("prtr-status");
            set => SetValue("prtr-status", value);
        }
        /// <summary>
        /// Read through GetVpsxInteger with 0 passed as its default argument. The key's prototype
        /// is a VpsxIntegerAttribute rather than text, so the setter stores the int as an integer
        /// attribute.
        /// </summary>
        public int QueuedJobs
        {
            get => GetVpsxInteger("prtr-queued-jobs", 0);
            set => SetValue("prtr-queued-jobs", value);
        }
        /// <summary>
        /// Same pattern as QueuedJobs, on its own key, prtr-retained-jobs.
        /// </summary>
        public int RetainedJobs
        {
            get => GetVpsxInteger("prtr-retained-jobs", 0);
            set => SetValue("prtr-retained-jobs", value);
        }
        /// <summary>
        /// prtr-status-info is distinct from prtr-status; both are plain text, and nothing here
        /// parses their content.
        /// </summary>
        public string? StatusInfo
        {
            get => GetText("prtr-status-info");
            set => SetValue("prtr-status-info", value);
        }
        public string? Location
        {
            get => GetText("prtr-location");
            set => SetValue("prtr-location", value);
        }
        public string? Contact
        {
            get => GetText("prtr-contact");
            set => SetValue("prtr-contact", value);
        }
        public string? Department
        {
            get => GetText("prtr-dept");
            set => SetValue("prtr-dept", value);
        }
        /// <summary>
        /// Read through GetVpsxBoolean with false as the default argument. Its prototype is a
        /// VpsxBooleanAttribute, as are those of Duplex and Staple.
        /// </summary>
        public bool Color
        {
            get => GetVpsxBoolean("prtr-color", false);
            set => SetValue("prtr-color", value);
        }
        public bool Duplex
        {
            get => GetVpsxBoolean("prtr-duplex", false);
            set => SetValue("prtr-duplex", value);
        }
        public bool Staple
        {
            get => GetVpsxBoolean("prtr-staple", false);
            set => SetValue("prtr-staple", value);
        }
        /// <summary>
        /// Group, Driver and DriverOptions are each free text under their own key; nothing here
        /// splits or checks option strings.
        /// </summary>
        public string? Group
        {
            get => GetText("prtr-group");
            set => SetValue("prtr-group", value);
        }
        public string? Driver
        {
            get => GetText("prtr-driver");
            set => SetValue("prtr-driver", value);
        }
        public string? DriverOptions
        {
            get => GetText("prtr-driver-options");
            set => SetValue("prtr-driver-options", value);
        }
        /// <summary>
        /// The device keys mix spellings. prtr-devtype, prtr-devmodel and prtr-devuser have no
        /// hyphen after dev, while DeviceDescription uses prtr-dev-desc, so copy a key from the
        /// prototype table rather than from a neighbouring property.
        /// </summary>
        public string? DeviceType
        {
            get => GetText("prtr-devtype");
            set => SetValue("prtr-devtype", value);
        }
        public string? DeviceModel
        {
            get => GetText("prtr-devmodel");
            set => SetValue("prtr-devmodel", value);
        }
        public string? DeviceUser
        {
            get => GetText("prtr-devuser");
            set => SetValue("prtr-devuser", value);
        }
        /// <summary>
        /// Kept as an ordinary text attribute like the other device fields; the setter writes
        /// whatever string it is given.
        /// </summary>
        public string? DevicePassword
        {
            get => GetText("prtr-devpass");
            set => SetValue("prtr-devpass", value);
        }
        public string? DeviceDescription
        {
            get => GetText("prtr-dev-desc");
            set => SetValue("prtr-dev-desc", value);
        }
        /// <summary>
        /// UDATA1 to UDATA4 map one to one onto prtr-udata1 to prtr-udata4, and the digit in the
        /// key is the only difference between them.
        /// </summary>
        public string? UDATA1
        {
            get => GetText("prtr-udata1");
            set => SetValue("prtr-udata1", value);
        }
        public string? UDATA2
        {
            get => GetText("prtr-udata2");
            set => SetValue("prtr-udata2", value);
        }
        public string? UDATA3
        {
            get => GetText("prtr-udata3");
            set => SetValue("prtr-udata3", value);
        }
        public string? UDATA4
        {
            get => GetText("prtr-udata4");
            set => SetValue("prtr-udata4", value);
        }
        /// <summary>
        /// The host name and address are kept as text; the setters do not parse or resolve them.
        /// </summary>
        public string? DnsName
        {
            get => GetText("prtr-dns-name");
            set => SetValue("prtr-dns-name", value);
        }
        public string? IpAddress
        {
            get => GetText("prtr-ip-address");
            set => SetValue("prtr-ip-address", value);
        }
        /// <summary>
        /// The MFP properties from here on are all text, each on its own prtr-mfp key.
        /// </summary>
        public string? MfpAgent
        {
            get => GetText("prtr-mfpagent");
            set => SetValue("prtr-mfpagent", value);
        }
        public string? PrtrMfpRmtNet
        {
            get => GetText("prtr-mfprmtnet");
            set => SetValue("prtr-mfprmtnet", value);
        }
        public string? MfpServer
        {
            get => GetText("prtr-mfpserver");
            set => SetValue("prtr-mfpserver", value);
        }
        public string? MfpState
        {
            get => GetText("prtr-mfpstate");
            set => SetValue("prtr-mfpstate", value);
        }
        public string? MfpScan
        {
            get => GetText("prtr-mfpscan");
            set => SetValue("prtr-mfpscan", value);
        }
        public string? MfpScanAddOn
        {
            get => GetText("prtr-mfpscanaddon");
            set => SetValue("prtr-mfpscanaddon", value);
        }
        public string? MfpScanPro
        {
            get => GetText("prtr-mfpscanpro");
            set => SetValue("prtr-mfpscanpro", value);
        }
        public string? MfpScanServer
        {
            get => GetText("prtr-mfpscanserver");
            set => SetValue("prtr-mfpscanserver", value);
        }
        public string? MfpScanState
        {
            get => GetText("prtr-mfpscanstate");
            set => SetValue("prtr-mfpscanstate", value);
        }
        /// <summary>
        /// The key is the shortened prtr-mfpwflows, so searching the prototype table for the
        /// property name will not find it.
        /// </summary>
        public string? MfpWorkflows
        {
            get => GetText("prtr-mfpwflows");
            set => SetValue("prtr-mfpwflows", value);
        }
        public string? MfpXtAddress
        {
            get => GetText("prtr-mfpxtaddr");
            set => SetValue("prtr-mfpxtaddr", value);
        }
        /// <summary>
        /// Kept as text under prtr-notouchrelease rather than as a VpsxBooleanAttribute, so callers
        /// get the raw string.
        /// </summary>
        public string? NoTouchRelease
        {
            get => GetText("prtr-notouchrelease");
            set => SetValue("prtr-notouchrelease", value);
        }
        /// <summary>
        /// FixLevel is text and is not converted to a VpsxVersion here.
        /// </summary>
        public string? FixLevel
        {
            get => GetText("prtr-fixlevel");
            set => SetValue("prtr-fixlevel", value);
        }

        /// <summary>
        /// Uses the prtr-uri text as the printer's string form; the ! operator adds no null check.
        /// </summary>
        public override string ToString()
        {
            return Uri!;
        }
    }
}

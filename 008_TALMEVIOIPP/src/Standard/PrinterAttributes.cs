/*
 * Gives typed access to a printer's description and capability attributes, such as its state,
 * supported formats, charsets, job limits and print-quality options. Each property passes a fixed
 * attribute name to one of the base set's typed helpers (GetText, GetTextList, GetUri, GetInt,
 * GetBool, GetIntRange, GetResolution, GetDateTime or the GetEnum and GetEnumList extensions) and
 * to SetValue. The constructor registers one shared static table of prototypes, which pairs each
 * of those names with an attribute kind and a wire value tag. Property type, helper and prototype
 * kind line up for each name; for example, MoreInfo is a Uri read with GetUri and registered as a
 * UriAttribute. Adding a property therefore needs both an accessor and a matching prototype entry.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;
    using System.Collections.Generic;

    public class PrinterAttributes : PrinterAttributeSet
    {
        public PrinterAttributes()
        {
            // _prototypes is static, so it is initialized before any instance constructor runs,
            // even though it is declared at the end of the class. Every instance registers the
            // same array.
            RegisterPrototypes(_prototypes);
        }

        /// <summary>
        /// printer-uri-supported is a list read with GetUriList and registered as a
        /// UriListAttribute, unlike the single-Uri properties further down.
        /// </summary>
        public IReadOnlyList<Uri> PrinterUriSupported
        {
            get => GetUriList("printer-uri-supported");
            set => SetValue("printer-uri-supported", value);
        }

        /// <summary>
        /// These keyword lists are read with GetTextList and registered as TextListAttribute with
        /// the Keyword tag, so their items come back as plain strings.
        /// </summary>
        public IReadOnlyList<string> UriSecuritySupported
        {
            get => GetTextList("uri-security-supported");
            set => SetValue("uri-security-supported", value);
        }

        public IReadOnlyList<string> UriAuthenticationSupported
        {
            get => GetTextList("uri-authentication-supported");
            set => SetValue("uri-authentication-supported", value);
        }

        /// <summary>
        /// The name uses the NameNoLang tag, while location and info use TextNoLang, yet all three
        /// are read through the same GetText helper.
        /// </summary>
        public string Name
        {
            get => GetText("printer-name");
            set => SetValue("printer-name", value);
        }

        public string Location
        {
            get => GetText("printer-location");
            set => SetValue("printer-location", value);
        }

        public string Info
        {
            get => GetText("printer-info");
            set => SetValue("printer-info", value);
        }

        /// <summary>
        /// The three single-Uri properties use GetUri and UriAttribute prototypes that take no
        /// explicit value tag.
        /// </summary>
        public Uri MoreInfo
        {
            get => GetUri("printer-more-info");
            set => SetValue("printer-more-info", value);
        }

        public Uri DriverInstaller
        {
            get => GetUri("printer-driver-installer");
            set => SetValue("printer-driver-installer", value);
        }

        public string MakeAndModel
        {
            get => GetText("printer-make-and-model");
            set => SetValue("printer-make-and-model", value);
        }

        public Uri MoreInfoManufacturer
        {
            get => GetUri("printer-more-info-manufacturer");
            set => SetValue("printer-more-info-manufacturer", value);
        }

        public PrinterStateCode State
        {
            // GetEnum is called through this, the form an extension method needs here.
            // PrinterStateCode.Unknown is passed as the default, which is the same value given to
            // the printer-state prototype.
            get => this.GetEnum("printer-state", PrinterStateCode.Unknown);
            set => SetValue("printer-state", value);
        }

        public IReadOnlyList<string> StateReasons
        {
            // State reasons are read as a list of keyword strings, separate from the single state
            // enum above and the free-text message below.
            get => GetTextList("printer-state-reasons");
            set => SetValue("printer-state-reasons", value);
        }

        public string StateMessage
        {
            get => GetText("printer-state-message");
            set => SetValue("printer-state-message", value);
        }

        public IReadOnlyList<string> IppVersionsSupported
        {
            // ipp-versions-supported is kept as keyword strings rather than parsed version
            // numbers.
            get => GetTextList("ipp-versions-supported");
            set => SetValue("ipp-versions-supported", value);
        }

        public IReadOnlyList<Operation> OperationsSupported
        {
            // The operations list is an enum list whose prototype uses Operation.Unknown as its
            // enum default.
            get => this.GetEnumList<Operation>("operations-supported");
            set => SetValue("operations-supported", value);
        }

        public bool MultipleDocumentJobsSupported
        {
            // The boolean properties in this class all pass false as the GetBool default.
            get => GetBool("multiple-document-jobs-supported", false);
            set => SetValue("multiple-document-jobs-supported", value);
        }

        public string CharsetConfigured
        {
            // Charset and natural-language values use the Charset and NaturalLang tags in their
            // prototypes: a single value for the configured setting and a list for the supported
            // values.
            get => GetText("charset-configured");
            set => SetValue("charset-configured", value);
        }

        public IReadOnlyList<string> CharsetSupported
        {
            get => GetTextList("charset-supported");
            set => SetValue("charset-supported", value);
        }

        public string NaturalLangConfigured
        {
            get => GetText("natural-language-configured");
            set => SetValue("natural-language-configured", value);
        }

        public IReadOnlyList<string> GeneratedNaturalLangSupported
        {
            get => GetTextList("generated-natural-language-supported");
            set => SetValue("generated-natural-language-supported", value);
        }

        public string DocumentFormatDefault
        {
            // Document formats are strings tagged MimeType, a single value for the default and a
            // list for the supported set.
            get => GetText("document-format-default");
            set => SetValue("document-format-default", value);
        }

        public IReadOnlyList<string> DocumentFormatSupported
        {
            get => GetTextList("document-format-supported");
            set => SetValue("document-format-supported", value);
        }

        public bool IsAcceptingJobs
        {
            get => GetBool("printer-is-accepting-jobs", false);
            set => SetValue("printer-is-accepting-jobs", value);
        }

        public int QueuedJobCount
        {
            // Integer properties here pass 0 as the GetInt default. NumberUpDefault is the only
            // exception and passes 1.
            get => GetInt("queued-job-count", 0);
            set => SetValue("queued-job-count", value);
        }

        public string MessageFromOperator
        {
            // The operator message is a single TextNoLang string, read the same way as the printer
            // info and location.
            get => GetText("printer-message-from-operator");
            set => SetValue("printer-message-from-operator", value);
        }

        public bool ColorSupported
        {
            get => GetBool("color-supported", false);
            set => SetValue("color-supported", value);
        }

        public IReadOnlyList<string> ReferenceUriSchemesSupported
        {
            // This text list is tagged UriScheme rather than Keyword.
            get => GetTextList("reference-uri-schemes-supported");
            set => SetValue("reference-uri-schemes-supported", value);
        }

        public string PdlOverrideSupported
        {
            // pdl-override-supported is a single keyword string, not a boolean.
            get => GetText("pdl-override-supported");
            set => SetValue("pdl-override-supported", value);
        }

        public int UpTime
        {
            get => GetInt("printer-up-time", 0);
            set => SetValue("printer-up-time", value);
        }

        public DateTimeOffset CurrentTime
        {
            // Read with GetDateTime as a DateTimeOffset and registered as a DateTimeAttribute.
            // printer-up-time above, by contrast, is a plain integer.
            get => GetDateTime("printer-current-time");
            set => SetValue("printer-current-time", value);
        }

        public int MultipleOperationTimeout
        {
            get => GetInt("multiple-operation-time-out", 0);
            set => SetValue("multiple-operation-time-out", value);
        }

        public IReadOnlyList<string> CompressionSupported
        {
            // Supported compression values are a keyword list, which pairs with the single
            // compression keyword a print-job request can send.
            get => GetTextList("compression-supported");
            set => SetValue("compression-supported", value);
        }

        public IntegerRange JobKOctetsSupported
        {
            // The three job-limit properties are IntegerRange values, read with GetIntRange and
            // registered with the RangeOfInteger tag.
            get => GetIntRange("job-k-octets-supported");
            set => SetValue("job-k-octets-supported", value);
        }

        public IntegerRange JobImpressionsSupported
        {
            get => GetIntRange("job-impressions-supported");
            set => SetValue("job-impressions-supported", value);
        }

        public IntegerRange JobMediaSheetsSupported
        {
            get => GetIntRange("job-media-sheets-supported");
            set => SetValue("job-media-sheets-supported", value);
        }

        public int PagesPerMinute
        {
            get => GetInt("pages-per-minute", 0);
            set => SetValue("pages-per-minute", value);
        }

        public int PagesPerMinuteColor
        {
            get => GetInt("pages-per-minute-color", 0);
            set => SetValue("pages-per-minute-color", value);
        }

        public int JobPriorityDefault
        {
            get => GetInt("job-priority-default", 0);
            set => SetValue("job-priority-default", value);
        }

        public int JobPrioritySupported
        {
            // job-priority-supported is registered as a plain IntegerAttribute, not as a range.
            get => GetInt("job-priority-supported", 0);
            set => SetValue("job-priority-supported", value);
        }

        public string JobHoldUntilDefault
        {
            // Hold-until, job-sheets, multiple-document-handling and sides all follow one pattern:
            // the default is a single keyword string and the supported values are a keyword list.
            get => GetText("job-hold-until-default");
            set => SetValue("job-hold-until-default", value);
        }

        public IReadOnlyList<string> JobHoldUntilSupported
        {
            get => GetTextList("job-hold-until-supported");
            set => SetValue("job-hold-until-supported", value);
        }

        public string JobSheetsDefault
        {
            get => GetText("job-sheets-default");
            set => SetValue("job-sheets-default", value);
        }

        public IReadOnlyList<string> JobSheetsSupported
        {
            get => GetTextList("job-sheets-supported");
            set => SetValue("job-sheets-supported", value);
        }

        public string MultipleDocumentHandlingDefault
        {
            get => GetText("multiple-document-handling-default");
            set => SetValue("multiple-document-handling-default", value);
        }

        public IReadOnlyList<string> MultipleDocumentHandlingSupported
        {
            get => GetTextList("multiple-document-handling-supported");
            set => SetValue("multiple-document-handling-supported", value);
        }

        public int CopiesDefault
        {
            get => GetInt("copies-default", 0);
            set => SetValue("copies-default", value);
        }

        public IntegerRange CopiesSupported
        {
            // copies-default is an integer, while copies-supported is a RangeOfInteger range.
            get => GetIntRange("copies-supported");
            set => SetValue("copies-supported", value);
        }

        public IReadOnlyList<FinishingCode> FinishingsDefault
        {
            // The finishing prototypes use FinishingCode.None as their enum default, whereas the
            // other enums in this class use Unknown.
            get => this.GetEnumList<FinishingCode>("finishings-default");
            set => SetValue("finishings-default", value);
        }

        public IReadOnlyList<FinishingCode> FinishingsSupported
        {
            get => this.GetEnumList<FinishingCode>("finishings-supported");
            set => SetValue("finishings-supported", value);
        }

        public bool PageRangesSupported
        {
            get => GetBool("page-ranges-supported", false);
            set => SetValue("page-ranges-supported", value);
        }

        public string SidesDefault
        {
            get => GetText("sides-default");
            set => SetValue("sides-default", value);
        }

        public IReadOnlyList<string> SidesSupported
        {
            get => GetTextList("sides-supported");
            set => SetValue("sides-supported", value);
        }

        public int NumberUpDefault
        {
            // Passes 1 rather than 0 as the default, the only integer getter in this class that
            // does.
            get => GetInt("number-up-default", 1);
            set => SetValue("number-up-default", value);
        }

        public IReadOnlyList<int> NumberUpSupported
        {
            // Read with GetIntOrIntRangeList into a list of ints. Its prototype is an
            // IntegerOrIntegerRangeListAttribute registered with the Integer tag.
            get => GetIntOrIntRangeList("number-up-supported");
            set => SetValue("number-up-supported", value);
        }

        public OrientationCode OrientationRequestedDefault
        {
            // Orientation uses GetEnum for the default and GetEnumList for the supported set, with
            // Unknown as the enum default in both prototypes.
            get => this.GetEnum("orientation-requested-default", OrientationCode.Unknown);
            set => SetValue("orientation-requested-default", value);
        }

        public IReadOnlyList<OrientationCode> OrientationRequestedSupported
        {
            get => this.GetEnumList<OrientationCode>("orientation-requested-supported");
            set => SetValue("orientation-requested-supported", value);
        }

        public Resolution ResolutionDefault
        {
            // Resolution values are read with GetResolution or GetResolutionList and registered
            // with the Resolution tag.
            get => GetResolution("printer-resolution-default");
            set => SetValue("printer-resolution-default", value);
        }

        public IReadOnlyList<Resolution> ResolutionSupported
        {
            get => GetResolutionList("printer-resolution-supported");
            set => SetValue("printer-resolution-supported", value);
        }

        public PrintQualityCode PrintQualityDefault
        {
            // Print quality, like orientation and printer state, goes through the enum extensions
            // with Unknown as the default.
            get => this.GetEnum("print-quality-default", PrintQualityCode.Unknown);
            set => SetValue("print-quality-default", value);
        }

        public IReadOnlyList<PrintQualityCode> PrintQualitySupported
        {
            get => this.GetEnumList<PrintQualityCode>("print-quality-supported");
            set => SetValue("print-quality-supported", value);
        }

        /// <summary>
        /// This array is shared by every instance and registered in the constructor. Each property
        /// above reads and writes under a name listed here, in the same order as the properties,
        /// and each entry fixes the attribute kind and wire tag for that name.
        /// </summary>
        private static readonly IAttribute[] _prototypes =
        {
            UriListAttribute.Prototype("printer-uri-supported"),
            TextListAttribute.Prototype("uri-security-supported", ValueTag.Keyword),
            TextListAttribute.Prototype("uri-authentication-supported", ValueTag.Keyword),
            TextAttribute.Prototype("printer-name", ValueTag.NameNoLang),
            TextAttribute.Prototype("printer-location", ValueTag.TextNoLang),
            TextAttribute.Prototype("printer-info", ValueTag.TextNoLang),
            UriAttribute.Prototype("printer-more-info"),
            UriAttribute.Prototype("printer-driver-installer"),
            TextAttribute.Prototype("printer-make-and-model", ValueTag.TextNoLang),
            UriAttribute.Prototype("printer-more-info-manufacturer"),
            EnumAttribute<PrinterStateCode>.Prototype("printer-state", PrinterStateCode.Unknown, ValueTag.Enum),
            TextListAttribute.Prototype("printer-state-reasons", ValueTag.Keyword),
            TextAttribute.Prototype("printer-state-message", ValueTag.TextNoLang),
            TextListAttribute.Prototype("ipp-versions-supported", ValueTag.Keyword),
            EnumListAttribute<Operation>.Prototype("operations-supported", Operation.Unknown, ValueTag.Enum),
            BooleanAttribute.Prototype("multiple-document-jobs-supported"),
            TextAttribute.Prototype("charset-configured", ValueTag.Charset),
            TextListAttribute.Prototype("charset-supported", ValueTag.Charset),
            TextAttribute.Prototype("natural-language-configured", ValueTag.NaturalLang),
            TextListAttribute.Prototype("generated-natural-language-supported", ValueTag.NaturalLang),
            TextAttribute.Prototype("document-format-default", ValueTag.MimeType),
            TextListAttribute.Prototype("document-format-supported", ValueTag.MimeType),
            BooleanAttribute.Prototype("printer-is-accepting-jobs"),
            IntegerAttribute.Prototype("queued-job-count", ValueTag.Integer),
            TextAttribute.Prototype("printer-message-from-operator", ValueTag.TextNoLang),
            BooleanAttribute.Prototype("color-supported"),
            TextListAttribute.Prototype("reference-uri-schemes-supported", ValueTag.UriScheme),
            TextAttribute.Prototype("pdl-override-supported", ValueTag.Keyword),
            IntegerAttribute.Prototype("printer-up-time", ValueTag.Integer),
            DateTimeAttribute.Prototype("printer-current-time"),
            IntegerAttribute.Prototype("multiple-operation-time-out", ValueTag.Integer),
            TextListAttribute.Prototype("compression-supported", ValueTag.Keyword),
            IntegerRangeAttribute.Prototype("job-k-octets-supported", ValueTag.RangeOfInteger),
            IntegerRangeAttribute.Prototype("job-impressions-supported", ValueTag.RangeOfInteger),
            IntegerRangeAttribute.Prototype("job-media-sheets-supported", ValueTag.RangeOfInteger),
            IntegerAttribute.Prototype("pages-per-minute", ValueTag.Integer),
            IntegerAttribute.Prototype("pages-per-minute-color", ValueTag.Integer),
            IntegerAttribute.Prototype("job-priority-default", ValueTag.Integer),
            IntegerAttribute.Prototype("job-priority-supported", ValueTag.Integer),
            TextAttribute.Prototype("job-hold-until-default", ValueTag.Keyword),
            TextListAttribute.Prototype("job-hold-until-supported", ValueTag.Keyword),
            TextAttribute.Prototype("job-sheets-default", ValueTag.Keyword),
            TextListAttribute.Prototype("job-sheets-supported", ValueTag.Keyword),
            TextAttribute.Prototype("multiple-document-handling-default", ValueTag.Keyword),
            TextListAttribute.Prototype("multiple-document-handling-supported", ValueTag.Keyword),
            IntegerAttribute.Prototype("copies-default", ValueTag.Integer),
            IntegerRangeAttribute.Prototype("copies-supported", ValueTag.RangeOfInteger),
            EnumListAttribute<FinishingCode>.Prototype("finishings-default", FinishingCode.None, ValueTag.Enum),
            EnumListAttribute<FinishingCode>.Prototype("finishings-supported", FinishingCode.None, ValueTag.Enum),
            BooleanAttribute.Prototype("page-ranges-supported"),
            TextAttribute.Prototype("sides-default", ValueTag.Keyword),
            TextListAttribute.Prototype("sides-supported", ValueTag.Keyword),
            IntegerAttribute.Prototype("number-up-default", ValueTag.Integer),
            IntegerOrIntegerRangeListAttribute.Prototype("number-up-supported", ValueTag.Integer),
            EnumAttribute<OrientationCode>.Prototype("orientation-requested-default", OrientationCode.Unknown, ValueTag.Enum),
            EnumListAttribute<OrientationCode>.Prototype("orientation-requested-supported", OrientationCode.Unknown, ValueTag.Enum),
            ResolutionAttribute.Prototype("printer-resolution-default", ValueTag.Resolution),
            ResolutionListAttribute.Prototype("printer-resolution-supported", ValueTag.Resolution),
            EnumAttribute<PrintQualityCode>.Prototype("print-quality-default", PrintQualityCode.Unknown, ValueTag.Enum),
            EnumListAttribute<PrintQualityCode>.Prototype("print-quality-supported", PrintQualityCode.Unknown, ValueTag.Enum),
        };
    }
}

/*
 * Builds the operation-attribute group for a print-job operation. The printer base set is built
 * from the URI, charset and language, and then nine optional prototypes are registered on top of
 * it, each pairing an attribute name with its wire value tag.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;

    internal sealed class PrintJobOperationsAttrSet : PrinterOperationAttributeSet
    {
        public PrintJobOperationsAttrSet(Uri uri, string charset, string naturalLang)
            : base(uri, charset, naturalLang)
        {
            // These names are registered in addition to what the printer base set already holds.
            // ValidateJobRequest reuses this same set.
            RegisterPrototypes(new IAttribute[]
            {
                TextAttribute.Prototype("job-name", ValueTag.NameNoLang),
                BooleanAttribute.Prototype("ipp-attribute-fidelity"),
                TextAttribute.Prototype("document-name", ValueTag.NameNoLang),
                TextAttribute.Prototype("compression", ValueTag.Keyword),
                TextAttribute.Prototype("document-format", ValueTag.MimeType),
                TextAttribute.Prototype("document-natural-language", ValueTag.NaturalLang),
                IntegerAttribute.Prototype("job-k-octets", ValueTag.Integer),
                IntegerAttribute.Prototype("job-impressions", ValueTag.Integer),
                IntegerAttribute.Prototype("job-media-sheets", ValueTag.Integer),
            });
        }
    }
}

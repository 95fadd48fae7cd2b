/*
 * Operation attributes for a VPSX job-list request. They build on the printer operation attributes
 * made from the printer URI, charset and language. The constructor adds filters for queue, own
 * jobs, paging, search, nodes, delegated jobs, print type, status flags and sorting.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX;

internal sealed class JobListOperationAttrSet : PrinterOperationAttributeSet
{
    /// <summary>
    /// arraymax and scroll are declared as standard IPP integers with ValueTag.Integer. Every
    /// boolean filter here uses the VPSX boolean kind.
    /// </summary>
    private static readonly IAttribute[] Prototypes =
    {
        TextAttribute.Prototype("jobq", ValueTag.TextNoLang),
        VpsxBooleanAttribute.Prototype("myjobs"),
        IntegerAttribute.Prototype("arraymax", ValueTag.Integer),
        IntegerAttribute.Prototype("scroll", ValueTag.Integer),
        TextAttribute.Prototype("search", ValueTag.TextNoLang),
        VpsxBooleanAttribute.Prototype("all-nodes"),
        VpsxBooleanAttribute.Prototype("delegated-jobs"),
        TextAttribute.Prototype("print-type", ValueTag.TextNoLang),
        VpsxBooleanAttribute.Prototype("printed-status"),
        VpsxBooleanAttribute.Prototype("queued-status"),
        VpsxBooleanAttribute.Prototype("failed-status"),
        TextAttribute.Prototype("sort", ValueTag.TextNoLang),
        TextAttribute.Prototype("sort-order", ValueTag.TextNoLang)
    };

    public JobListOperationAttrSet(Uri printerUri, string? charset, string? naturalLang) : base(printerUri, charset,
        naturalLang)
    {
        RegisterPrototypes(Prototypes);
    }
}

/*
 * Builds a VPSX get-jobs request by wrapping a JobListOperationAttrSet and exposing its filters as
 * typed properties. When allPrinters is true, the printer URI is rewritten before the attribute
 * set is built, so the request targets all printers instead of one. The queue, print type and sort
 * order filters are stored as text. They are converted with ToIppString on write and with their To
 * extension methods on read.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.VPSX;

public class JobListRequest : BasePrinterRequest
{
    public JobListRequest(Uri uri, string? charset = null, string? naturalLang = null, bool allPrinters = false) :
        base(Operation.VpsxGetJobs,
            new JobListOperationAttrSet(allPrinters ? ConvertToAllPrintersUri(uri) : uri, charset, naturalLang))
    {
    }

    private const string SpecifyAllPrinters = "all-printers";

    public static Uri ConvertToAllPrintersUri(Uri printerUri)
    {
        var segments = printerUri.Segments.Take(printerUri.Segments.Length - 1).ToArray();
        var builder = new UriBuilder(printerUri)
        {
            Path = string.Concat(string.Concat(segments), SpecifyAllPrinters)
        };
        return builder.Uri;
    }


    /// <summary>
    /// Stored as text under jobq. The getter parses it with ToVpsxJobQueue.
    /// </summary>
    public VpsxJobQueue JobQueue
    {
        get => OperationAttributes.GetText("jobq").ToVpsxJobQueue();
        set => OperationAttributes.SetValue("jobq", value.ToIppString());
    }

    public bool MyJobs
    {
        get => OperationAttributes.GetVpsxBoolean("myjobs");
        set => OperationAttributes.SetValue("myjobs", value);
    }

    public int ArrayMax
    {
        get => OperationAttributes.GetVpsxInteger("arraymax");
        set => OperationAttributes.SetValue("arraymax", value);
    }

    public int Scroll
    {
        get => OperationAttributes.GetVpsxInteger("scroll");
        set => OperationAttributes.SetValue("scroll", value);
    }

    public string? Search
    {
        get => OperationAttributes.GetText("search");
        set => OperationAttributes.SetValue("search", value);
    }

    public bool AllNodes
    {
        get => OperationAttributes.GetVpsxBoolean("all-nodes");
        set => OperationAttributes.SetValue("all-nodes", value);
    }

    public bool DelegatedJobs
    {
        get => OperationAttributes.GetVpsxBoolean("delegated-jobs");
        set => OperationAttributes.SetValue("delegated-jobs", value);
    }

    public VpsxPrintType PrintType
    {
        get => OperationAttributes.GetText("print-type").ToVpsxPrintType();
        set => OperationAttributes.SetValue("print-type", value.ToIppString());
    }

    /// <summary>
    /// Three independent status filters, each mapped to its own VPSX boolean: printed-status,
    /// queued-status and failed-status.
    /// </summary>
    public bool JobStatusPrinted
    {
        get => OperationAttributes.GetVpsxBoolean("printed-status");
        set => OperationAttributes.SetValue("printed-status", value);
    }

    public bool JobStatusQueued
    {
        get => OperationAttributes.GetVpsxBoolean("queued-status");
        set => OperationAttributes.SetValue("queued-status", value);
    }

    public bool JobStatusFailed
    {
        get => OperationAttributes.GetVpsxBoolean("failed-status");
        set => OperationAttributes.SetValue("failed-status", value);
    }

    public string? SortBy
    {
        get => OperationAttributes.GetText("sort");
        set => OperationAttributes.SetValue("sort", value);
    }

    /// <summary>
    /// The sort order is stored as text under sort-order and parsed with ToVpsxSortOrder. The sort
    /// key itself, SortBy, stays free text.
    /// </summary>
    public VpsxSortOrder SortOrder
    {
        get => OperationAttributes.GetText("sort-order").ToVpsxSortOrder();
        set => OperationAttributes.SetValue("sort-order", value.ToIppString());
    }
}

/*
 * Collects the filters, sorting and paging for a print job query and turns them into query-string
 * pairs. The enum filters carry JsonStringEnumConverter, so JSON uses member names, and
 * ToQueryParams likewise sends each enum's name through ToString. ToQueryParams yields the
 * inherited paging pairs first and then this class's filters in a fixed order.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;
using TALMEVIO.VPSX;
using TALMEVIO.Gateway.API.Models.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

/// <summary>
/// This class is a model for applying print server query filters such as
/// jobqueue, printertype and statuscategory.
/// </summary>
public class PrintJobMasking : PagingInfo
{
    public string? Server { get; set; }
    public string? PrtName { get; set; }
    /// <summary>
    /// These defaults (MyJobs true, Completed queue, Both print types, All categories, ascending
    /// order) apply to every query unless changed, because ToQueryParams sends these five values
    /// without any check.
    /// </summary>
    public bool MyJobs { get; set; } = true;
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public VpsxJobQueue JobQueue { get; set; } = VpsxJobQueue.Completed;
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public VpsxPrintType PrintType { get; set; } = VpsxPrintType.Both;
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public VpsxJobStatusCategory StatusCategory { get; set; } = VpsxJobStatusCategory.All;
    /// <summary>
    /// Defaults to the string "CreationTime"; setting it to null or empty drops the SortBy pair
    /// instead of sending a blank value.
    /// </summary>
    public string? SortBy { get; set; } = nameof(PrintJob.CreationTime);
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public VpsxSortOrder SortOrder { get; set; } = VpsxSortOrder.Ascending;
    public string? Search { get; set; }

    public bool? DelegatedJobs { get; set; }

    /// <summary>
    /// The set of job attributes that shall be returned with each job.
    /// The PrintJob class holds the relevant job attributes as properties.
    /// </summary>
    public List<string> Attributes { get; } = new();

    /// <summary>
    /// Runs as an iterator, so nothing is read until the result is enumerated, and property changes
    /// made before then show up in the pairs.
    /// </summary>
    public override IEnumerable<KeyValuePair<string, string>> ToQueryParams()
    {
        IEnumerable<KeyValuePair<string, string>> paramters = base.ToQueryParams();
        foreach (KeyValuePair<string, string> parameter in paramters)
            yield return parameter;

        if (!string.IsNullOrEmpty(Server))
            yield return new KeyValuePair<string, string>(nameof(Server), Server);

        if (!string.IsNullOrEmpty(PrtName))
            yield return new KeyValuePair<string, string>(nameof(PrtName), PrtName);

        // Booleans render as "True" or "False" through ToString.
        yield return new KeyValuePair<string, string>(nameof(MyJobs), MyJobs.ToString());
        yield return new KeyValuePair<string, string>(nameof(JobQueue), JobQueue.ToString());

        if (!string.IsNullOrEmpty(Search))
            yield return new KeyValuePair<string, string>(nameof(Search), Search);

        if (DelegatedJobs != null)
            yield return new KeyValuePair<string, string>(nameof(DelegatedJobs), DelegatedJobs.Value.ToString());

        yield return new KeyValuePair<string, string>(nameof(PrintType), PrintType.ToString());
        yield return new KeyValuePair<string, string>(nameof(StatusCategory), StatusCategory.ToString());

        if (!string.IsNullOrEmpty(SortBy))
            yield return new KeyValuePair<string, string>(nameof(SortBy), SortBy);
        
        yield return new KeyValuePair<string, string>(nameof(SortOrder), SortOrder.ToString());

        // The list cannot be replaced but can be filled; for example Id and Status become the
        // single pair Attributes=Id,Status, and an empty list sends nothing.
        if(Attributes.Any())
            yield return new KeyValuePair<string, string>(nameof(Attributes), string.Join(",", Attributes));
    }
}

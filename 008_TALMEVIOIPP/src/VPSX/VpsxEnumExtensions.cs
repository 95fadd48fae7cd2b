/*
 * Converts VPSX enum values to the strings written into attributes, and parses those strings back.
 * For the named values, writing then parsing returns the same value, for example Temporary to "T"
 * and back to Temporary. The parsers compare in lower case via ToLowerInvariant and accept more
 * spellings than the writers produce. Null or unrecognised text parses to None, except for sort
 * order.
 */
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.VPSX;

public static class VpsxEnumExtensions
{
    // --- VpsxHoldState ---
    public static string ToIppString(this VpsxHoldState state) =>
        state switch
        {
            VpsxHoldState.Yes => "Y",
            VpsxHoldState.No => "N",
            VpsxHoldState.Temporary => "T",
            VpsxHoldState.None => "",
            _ => ""
        };

    /// <summary>
    /// Accepts y, yes, 1 or true for Yes and n, no, 0 or false for No, in any case. Only "t" gives
    /// Temporary, and anything else, including null, gives None. ToIppString writes None as an
    /// empty string rather than null.
    /// </summary>
    public static VpsxHoldState ToVpsxHoldState(this string? state) =>
        state?.ToLowerInvariant() switch
        {
            "y" or "yes" or "1" or "true" => VpsxHoldState.Yes,
            "n" or "no" or "0" or "false" => VpsxHoldState.No,
            "t" => VpsxHoldState.Temporary,
            _ => VpsxHoldState.None
        };

    // --- VpsxListOption ---
    public static string? ToIppString(this VpsxListOption opt) =>
        opt switch
        {
            VpsxListOption.Yes => "Yes",
            VpsxListOption.No => "No",
            VpsxListOption.Only => "Only",
            _ => null
        };

    /// <summary>
    /// None is both the result for null or unknown text and a value that ToIppString writes as
    /// null, so a None written out and read back is still None.
    /// </summary>
    public static VpsxListOption ToVpsxListOption(this string? opt) =>
        opt?.ToLowerInvariant() switch
        {
            "yes" or "y" => VpsxListOption.Yes,
            "no" or "n" => VpsxListOption.No,
            "only" => VpsxListOption.Only,
            _ => VpsxListOption.None
        };

    // --- VpsxJobQueue ---
    public static string? ToIppString(this VpsxJobQueue queue) =>
        queue switch
        {
            VpsxJobQueue.Both => "Both",
            VpsxJobQueue.Output => "Output",
            VpsxJobQueue.Retained => "Retained",
            _ => null
        };

    public static VpsxJobQueue ToVpsxJobQueue(this string? queue) =>
        queue?.ToLowerInvariant() switch
        {
            "both" => VpsxJobQueue.Both,
            "output" => VpsxJobQueue.Output,
            "retained" => VpsxJobQueue.Retained,
            _ => VpsxJobQueue.None
        };

    // --- VpsxSortOrder ---
    public static string? ToIppString(this VpsxSortOrder order) =>
        order switch
        {
            VpsxSortOrder.Ascending => "A",
            VpsxSortOrder.Descending => "D",
            _ => null
        };

    /// <summary>
    /// Unlike the other parsers, null or unknown text falls back to Ascending rather than None.
    /// "dsc" is accepted alongside "d" and "descending".
    /// </summary>
    public static VpsxSortOrder ToVpsxSortOrder(this string? order) =>
        order?.ToLowerInvariant() switch
        {
            "a" or "asc" or "ascending" => VpsxSortOrder.Ascending,
            "d" or "dsc" or "descending" => VpsxSortOrder.Descending,
            _ => VpsxSortOrder.Ascending
        };

    // --- VpsxPrintType ---
    public static string? ToIppString(this VpsxPrintType type) => type switch
    {
        VpsxPrintType.Both => "Both",
        VpsxPrintType.Pull => "Pull-Print",
        VpsxPrintType.Direct => "Direct-Print",
        _ => null
    };

    /// <summary>
    /// Accepts the hyphenated form that ToIppString writes, plus joined and spaced variants, so
    /// "Pull Print" also parses to Pull.
    /// </summary>
    public static VpsxPrintType ToVpsxPrintType(this string? type) =>
        type?.ToLowerInvariant() switch
        {
            "both" => VpsxPrintType.Both,
            "pull-print" or "pullprint" or "pull print" => VpsxPrintType.Pull,
            "direct-print" or "directprint" or "direct print" => VpsxPrintType.Direct,
            _ => VpsxPrintType.None
        };
}

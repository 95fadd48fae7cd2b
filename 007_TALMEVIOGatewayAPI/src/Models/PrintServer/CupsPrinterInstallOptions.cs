/*
 * Holds optional settings for installing a printer through CUPS and turns them into name/value
 * query pairs. ToQueryParams lazily yields one pair for each set field, named after its property,
 * so null or empty strings and null flags are left out of the query.
 */
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class CupsPrinterInstallOptions
{
    public string Server { get; set; }
    public bool? IsMac { get; set; }
    public bool? IsLinux { get; set; }
    public string User { get; set; }
    public string Host { get; set; }

    public IEnumerable<KeyValuePair<string, string>> ToQueryParams()
    {
        if (!string.IsNullOrEmpty(Server))
            yield return new KeyValuePair<string, string>(nameof(Server), Server);

        // Booleans go through bool.ToString, so the value sent is "True" or "False" with a capital
        // first letter.
        if (IsMac.HasValue)
            yield return new KeyValuePair<string, string>(nameof(IsMac), IsMac.Value.ToString());

        if (IsLinux.HasValue)
            yield return new KeyValuePair<string, string>(nameof(IsLinux), IsLinux.Value.ToString());

        if (!string.IsNullOrEmpty(User))
            yield return new KeyValuePair<string, string>(nameof(User), User);

        if (!string.IsNullOrEmpty(Host))
            yield return new KeyValuePair<string, string>(nameof(Host), Host);
    }
}

/*
 * Server, user and location for a masking query. ToQueryParams yields only the non-empty ones and
 * is virtual, so subclasses can add or change pairs.
 */
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class LocationMasking
{
    public string Server { get; set; }
    public string User { get; set; }
    public string Location { get; set; }

    public virtual IEnumerable<KeyValuePair<string, string>> ToQueryParams()
    {
        if (!string.IsNullOrEmpty(Server))
            yield return new (nameof(Server), Server);

        if (!string.IsNullOrEmpty(User))
            yield return new (nameof(User), User);

        if (!string.IsNullOrEmpty(Location))
            yield return new (nameof(Location), Location);
    }
}

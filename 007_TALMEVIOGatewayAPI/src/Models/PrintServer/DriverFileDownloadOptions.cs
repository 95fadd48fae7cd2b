/*
 * Options for a driver file download, turned into query pairs by ToQueryParams, which skips null
 * or empty strings and a ClientVersion of 0.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DriverFileDownloadOptions
{
    public string Server { get; set; }
    /// <summary>
    /// Defaults to the name of the machine running this code, so Host is sent unless it is set to
    /// null or empty.
    /// </summary>
    public string Host { get; set; } = Environment.MachineName;
    public string User { get; set; }
    public int ClientVersion { get; set; }

    public IEnumerable<KeyValuePair<string, string>> ToQueryParams()
    {
        if (!string.IsNullOrEmpty(Server))
            yield return new (nameof(Server), Server);
        
        if (!string.IsNullOrEmpty(Host))
            yield return new (nameof(Host), Host);

        if (!string.IsNullOrEmpty(User))
            yield return new (nameof(User), User);

        if (ClientVersion != 0)
            yield return new (nameof(ClientVersion), ClientVersion.ToString());
    }
}

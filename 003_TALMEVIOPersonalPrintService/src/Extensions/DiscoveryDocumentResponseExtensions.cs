/*
 * Reads gateway API URLs from the api object of a discovery document, either all at once or by
 * key.
 */
using IdentityModel.Client;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class DiscoveryDocumentResponseExtensions
{
    public static IReadOnlyDictionary<string, string> GetGatewayApiUrls(this DiscoveryDocumentResponse response)
    {
        var map = new Dictionary<string, string>();
        var api = response.TryGetValue("api");
        // A missing api entry, or one that is not a JSON object, yields an empty map rather than
        // an error.
        if (api is not { ValueKind: JsonValueKind.Object })
        {
            return map;
        }

        var apiChildren = api.Value.EnumerateObject();
        // Only string-valued properties are kept; nested objects, numbers and other kinds are
        // skipped. A repeated name keeps its last value.
        var strChildren = apiChildren.Where(apiChild => apiChild.Value.ValueKind == JsonValueKind.String);

        foreach (var apiChild in strChildren)
        {
            map[apiChild.Name] = apiChild.Value.ToString();
        }

        return map;
    }

    public static string? GetGatewayApiUrl(this DiscoveryDocumentResponse response, string key)
    {
        var api = response.TryGetValue("api") ;

        if (api is not { ValueKind: JsonValueKind.Object } || !api.Value.TryGetProperty(key, out var url) || url.ValueKind != JsonValueKind.String)
        {
            return null;
        }

        return url.GetString();
    }
}

using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TALMEVIO.Extensions
{
    /// <summary>
    /// Reads the yes/no values print server attributes carry.
    /// </summary>
    public static class StringBooleanExtensions
    {
        /// <summary>
        /// "Y", "YES", "1" and "TRUE" read as true, "N", "NO", "0" and "FALSE" as false, in any
        /// case and ignoring surrounding spaces. Any other value, or null, is not a boolean.
        /// </summary>
        public static bool TryParse(this string? str_, out bool value_)
        {
            switch (str_?.Trim().ToUpperInvariant())
            {
                case "Y":
                case "YES":
                case "1":
                case "TRUE":
                    value_ = true;
                    return true;
                case "N":
                case "NO":
                case "0":
                case "FALSE":
                    value_ = false;
                    return true;
                default:
                    value_ = false;
                    return false;
            }
        }
    }
}

namespace TALMEVIO.Http
{
    /// <summary>
    /// POST with a cap on the length of every string in the request body.
    /// </summary>
    public static class JsonWebServiceClientStringLimitExtensions
    {
        private const string JsonMediaType = "application/json";

        /// <summary>
        /// POSTs <paramref name="value" /> with every string value in it cut to at most
        /// <paramref name="maxStringLength" /> characters (a surrogate pair is never split), and
        /// reads the response as <typeparamref name="TResponse" />. An error status or an empty body
        /// gives null.
        /// </summary>
        public static async Task<TResponse?> PostObjectAsync<TRequest, TResponse> (this IJsonWebServiceClient client,
            string path,
            TRequest? value,
            int maxStringLength,
            IEnumerable<KeyValuePair<string, string>>? queryParams = null,
            CancellationToken cancellationToken = default)
        {
            HttpContent? content = null;
            if (value is not null) {
                var node = JsonNode.Parse (client.JsonObjectSerializer.SerializeJson (value));
                content = new StringContent (Truncate (node, maxStringLength)?.ToJsonString () ?? "null", Encoding.UTF8, JsonMediaType);
            }

            using var rsp = await client.SendRequestAsync (HttpMethod.Post, path, queryParams, content, cancellationToken).ConfigureAwait (false);
            if (!rsp.IsSuccessStatusCode || rsp.Content == null)
                return default;

            var json = await rsp.Content.ReadAsStringAsync (cancellationToken).ConfigureAwait (false);
            return string.IsNullOrWhiteSpace (json) ? default : client.JsonObjectSerializer.DeserializeJson<TResponse> (json);
        }

        /// <summary>
        /// Replaces, in place, each string value longer than <paramref name="maxLength" /> below
        /// <paramref name="node" />; a string at the top level is returned cut.
        /// </summary>
        private static JsonNode? Truncate (JsonNode? node, int maxLength)
        {
            switch (node) {
                case JsonObject obj:
                    foreach (var name in obj.Select (p => p.Key).ToList ()) {
                        var child = obj[name];
                        var result = Truncate (child, maxLength);
                        if (!ReferenceEquals (result, child))
                            obj[name] = result;
                    }
                    return obj;
                case JsonArray array:
                    for (var i = 0; i < array.Count; i++) {
                        var child = array[i];
                        var result = Truncate (child, maxLength);
                        if (!ReferenceEquals (result, child))
                            array[i] = result;
                    }
                    return array;
                case JsonValue val when val.GetValueKind () == JsonValueKind.String:
                    var str = val.GetValue<string> ();
                    if (str.Length <= maxLength)
                        return val;
                    var cut = maxLength > 0 && char.IsHighSurrogate (str[maxLength - 1]) ? maxLength - 1 : maxLength;
                    return JsonValue.Create (str[..cut]);
                default:
                    return node;
            }
        }
    }
}

/*
 * Returns the first value of the named header, or null when the header is absent, because
 * TryGetValues then leaves values null.
 */
using System.Linq;
using System.Net.Http.Headers;

namespace TALMEVIO.Migration.WebApi.Http.Extensions
{
    public static class HttpHeadersExtensions
    {
        public static string TryGetFirstValue(this HttpHeaders headers, string name)
        {
            headers.TryGetValues(name, out var values);
            return values?.FirstOrDefault();
        }
    }
}

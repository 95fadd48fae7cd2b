/*
 * Plain data holder for a request's IP address, trace identifier, path and identity, with no
 * behavior.
 */
namespace TALMEVIO.Migration.WebApi.Logging
{
    public class HttpRequestEventDetails
    {
        public string IPAddress { get; set; }
        public string TraceIdentifier { get; set; }
        public string Path { get; set; }
        public string Identity { get; set; }
    }
}

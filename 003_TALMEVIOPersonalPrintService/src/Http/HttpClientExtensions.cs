using System.Net.Http;
using System.Net.Http.Headers;
using TALMEVIO.PersonalPrint.Service.Runtime;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    public static class HttpClientExtensions
    {
        private const string ProductName = "TALMEVIO.PersonalPrint.Service";

        /// <summary>
        /// Names this service and its version in the User-Agent of every request of the client.
        /// </summary>
        public static HttpClient AddUserAgentHeader(this HttpClient client)
        {
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(ProductName, VersionHelper.ShortVersionString));
            return client;
        }
    }
}

namespace TALMEVIO.Http
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Sends requests relative to the UriProvider's service URI.
    /// </summary>
    public interface IJsonWebServiceClient
    {
        /// <summary>
        /// Base address that the path in SendRequestAsync is combined with.
        /// </summary>
        IServiceUriProvider UriProvider { get; }
        IJsonObjectSerializer JsonObjectSerializer { get; }

        /// <summary>
        /// Sends a request to the service and returns the HTTP response.
        /// 
        /// The caller must dispose the response object after it is done with it to release the underlying TCP connection.
        /// </summary>
        Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string path, IEnumerable<KeyValuePair<string, string>>? queryParams = null, HttpContent? content = null, CancellationToken cancellationToken = default, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead);
    }
}

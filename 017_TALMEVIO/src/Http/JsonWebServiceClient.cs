/*
 * Sends HTTP requests to a service whose base address comes from the injected URI provider.
 * SendRequestAsync builds the URI from that base, an optional path and optional query parameters,
 * wraps it with the method and content in a request, and hands it to the shared HttpClient. GetUri
 * and CreateRequest are virtual, so subclasses can change either step.
 */
using TALMEVIO.Extensions;

namespace TALMEVIO.Http
{
	public class JsonWebServiceClient : IJsonWebServiceClient
	{
		private readonly HttpClient _httpClient;

		public JsonWebServiceClient (HttpClient httpClient,
			IServiceUriProvider serviceUriProvider,
			IJsonObjectSerializer jsonObjectSerializer)
		{
			_httpClient = httpClient;
			UriProvider = serviceUriProvider;
			JsonObjectSerializer = jsonObjectSerializer;
		}

		public IServiceUriProvider UriProvider { get; }
		public IJsonObjectSerializer JsonObjectSerializer { get; }

		public async Task<HttpResponseMessage> SendRequestAsync (
			               HttpMethod method,
			               string? path,
			               IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			               HttpContent? content = null,
			               CancellationToken cancellationToken = default,
			               HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
		{
			// The request is disposed once the response is returned, and disposing an
			// HttpRequestMessage also disposes the content passed in.
			using var request = CreateRequest (method, GetUri (path, queryParams), content);
			return await _httpClient.SendAsync (request, completionOption, cancellationToken);
		}

		protected virtual Uri GetUri (string? path, IEnumerable<KeyValuePair<string, string>>? queryParams)
		{
			var uriBuilder = new UriBuilder (UriProvider.ServiceUri);
			if (!string.IsNullOrEmpty (path))
				uriBuilder.WithPath (path!);

			if (queryParams != null)
				uriBuilder.WithParameters (queryParams);

			return uriBuilder.Uri;
		}

		protected virtual HttpRequestMessage CreateRequest (HttpMethod method, Uri uri, HttpContent? content)
		{
			return new HttpRequestMessage
			{
				Method = method,
				RequestUri = uri,
				Content = content
			};
		}
	}
}

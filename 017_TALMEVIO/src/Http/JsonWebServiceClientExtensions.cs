using System.Net.Http.Headers;
using System.Text;

namespace TALMEVIO.Http
{
	/// <summary>
	/// The REST verbs on top of <see cref="IJsonWebServiceClient.SendRequestAsync" />: bodies are written and read
	/// with the client's <see cref="IJsonWebServiceClient.JsonObjectSerializer" />.
	/// </summary>
	public static class JsonWebServiceClientExtensions
	{
		private const string JsonMediaType = "application/json";

		/// <summary>
		/// Bodies at least this many bytes long are gzipped when compression is enabled.
		/// </summary>
		public const int DefaultMinCompressSize = 1024;

		/// <summary>
		/// GETs <paramref name="path" /> and reads the body as <typeparamref name="TObject" />. An error status or an
		/// empty body gives null.
		/// </summary>
		public static async Task<TObject?> GetObjectAsync<TObject> (this IJsonWebServiceClient client,
			string path,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default)
		{
			using var rsp = await client.SendRequestAsync (HttpMethod.Get, path, queryParams, null, cancellationToken).ConfigureAwait (false);
			return await client.ReadObjectAsync<TObject> (rsp, cancellationToken).ConfigureAwait (false);
		}

		/// <summary>
		/// GETs <paramref name="path" /> and reads the body as a JSON array of <typeparamref name="TObject" />.
		/// </summary>
		public static async Task<IEnumerable<TObject>?> GetObjectsAsync<TObject> (this IJsonWebServiceClient client,
			string path,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default)
		{
			return await client.GetObjectAsync<List<TObject>> (path, queryParams, cancellationToken).ConfigureAwait (false);
		}

		/// <summary>
		/// GETs <paramref name="path" /> and returns the raw body; an error status throws <see cref="HttpRequestException" />.
		/// </summary>
		public static async Task<byte[]> GetBytesAsync (this IJsonWebServiceClient client,
			string path,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default)
		{
			using var rsp = await client.SendRequestAsync (HttpMethod.Get, path, queryParams, null, cancellationToken).ConfigureAwait (false);
			rsp.EnsureSuccessStatusCode ();
			return await rsp.Content.ReadAsByteArrayAsync (cancellationToken).ConfigureAwait (false);
		}

		/// <summary>
		/// GETs <paramref name="path" /> and streams the body into <paramref name="output" /> without buffering it.
		/// <paramref name="onHeadersReceived" /> is called once the headers of a successful response are in; an error
		/// status throws <see cref="HttpRequestException" /> and writes nothing.
		/// </summary>
		public static async Task DownloadAsync (this IJsonWebServiceClient client,
			string path,
			Stream output,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default,
			Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null)
		{
			ArgumentNullException.ThrowIfNull (output);

			using var rsp = await client.SendRequestAsync (HttpMethod.Get, path, queryParams, null, cancellationToken, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait (false);
			rsp.EnsureSuccessStatusCode ();

			if (onHeadersReceived != null)
				await onHeadersReceived (rsp.Headers, rsp.Content?.Headers).ConfigureAwait (false);

			if (rsp.Content == null)
				return;

			await using var body = await rsp.Content.ReadAsStreamAsync (cancellationToken).ConfigureAwait (false);
			await body.CopyToAsync (output, cancellationToken).ConfigureAwait (false);
		}

		/// <summary>
		/// POSTs <paramref name="value" /> (no body when null) and reads the response back as the same type.
		/// </summary>
		public static Task<TObject?> PostObjectAsync<TObject> (this IJsonWebServiceClient client,
			string path,
			TObject? value = default,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default,
			bool enableCompression = false,
			int minCompressSize = DefaultMinCompressSize)
		{
			return client.SendObjectAsync<TObject, TObject> (HttpMethod.Post, path, value, queryParams, cancellationToken, enableCompression, minCompressSize);
		}

		/// <summary>
		/// POSTs <paramref name="value" /> and reads the response as <typeparamref name="TResponse" />.
		/// </summary>
		public static Task<TResponse?> PostObjectAsync<TRequest, TResponse> (this IJsonWebServiceClient client,
			string path,
			TRequest? value = default,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default,
			bool enableCompression = false,
			int minCompressSize = DefaultMinCompressSize)
		{
			return client.SendObjectAsync<TRequest, TResponse> (HttpMethod.Post, path, value, queryParams, cancellationToken, enableCompression, minCompressSize);
		}

		/// <summary>
		/// PUTs <paramref name="value" /> and reads the response back as the same type.
		/// </summary>
		public static Task<TObject?> PutObjectAsync<TObject> (this IJsonWebServiceClient client,
			string path,
			TObject? value,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default)
		{
			return client.SendObjectAsync<TObject, TObject> (HttpMethod.Put, path, value, queryParams, cancellationToken, false, DefaultMinCompressSize);
		}

		/// <summary>
		/// Sends DELETE with <paramref name="value" /> as the body and reads the response back as the same type.
		/// </summary>
		public static Task<TObject?> DeleteObjectAsync<TObject> (this IJsonWebServiceClient client,
			string path,
			TObject? value,
			IEnumerable<KeyValuePair<string, string>>? queryParams = null,
			CancellationToken cancellationToken = default)
		{
			return client.SendObjectAsync<TObject, TObject> (HttpMethod.Delete, path, value, queryParams, cancellationToken, false, DefaultMinCompressSize);
		}

		private static async Task<TResponse?> SendObjectAsync<TRequest, TResponse> (this IJsonWebServiceClient client,
			HttpMethod method,
			string path,
			TRequest? value,
			IEnumerable<KeyValuePair<string, string>>? queryParams,
			CancellationToken cancellationToken,
			bool enableCompression,
			int minCompressSize)
		{
			HttpContent? content = null;
			if (value is not null) {
				var json = client.JsonObjectSerializer.SerializeJson (value);
				content = new StringContent (json, Encoding.UTF8, JsonMediaType);
				// Small bodies gain nothing from gzip, so only those reaching minCompressSize bytes are compressed.
				if (enableCompression && Encoding.UTF8.GetByteCount (json) >= minCompressSize)
					content = new CompressedHttpContent (content);
			}

			// SendRequestAsync disposes the request and with it the content.
			using var rsp = await client.SendRequestAsync (method, path, queryParams, content, cancellationToken).ConfigureAwait (false);
			return await client.ReadObjectAsync<TResponse> (rsp, cancellationToken).ConfigureAwait (false);
		}

		private static async Task<TObject?> ReadObjectAsync<TObject> (this IJsonWebServiceClient client, HttpResponseMessage rsp, CancellationToken cancellationToken)
		{
			// Error statuses are not parsed (the HttpClientExceptionDelegatingHandler turns them into exceptions
			// where it is installed); an empty body, e.g. 204, has nothing to read.
			if (!rsp.IsSuccessStatusCode || rsp.Content == null)
				return default;

			var json = await rsp.Content.ReadAsStringAsync (cancellationToken).ConfigureAwait (false);
			if (string.IsNullOrWhiteSpace (json))
				return default;

			return client.JsonObjectSerializer.DeserializeJson<TObject> (json);
		}
	}
}

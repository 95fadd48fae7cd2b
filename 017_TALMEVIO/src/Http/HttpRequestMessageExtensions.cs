using TALMEVIO.Net;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Provides set of sharable settings to an HttpRequestMessage, to take some command
	/// options out of the HttpClientWrapper
	/// </summary>
	public class HttpRequestExtendedOptions
	{
		/// <summary>
		/// Starts as a new instance so callers can set fields on it without a null check.
		/// </summary>
		public SocketOptions? SocketOptions { get; set; } = new ();
		
		public bool DisableCertificateValidation { get; set; }
	}
	
	public static class HttpRequestMessageExtensions
	{
		/// <summary>
		/// A single typed key shared by the setter and the getter.
		/// </summary>
		private static readonly HttpRequestOptionsKey<HttpRequestExtendedOptions> ExtendedOptsKey = new ("HttpRequestExtendedOptions");

		public static void SetHttpRequestExtendedOptions (this HttpRequestMessage message, HttpRequestExtendedOptions options)
		{
			message.Options.Set (ExtendedOptsKey, options);
		}

		public static HttpRequestExtendedOptions? GetHttpRequestExtendedOptions (this HttpRequestMessage? message)
		{
			if (message == null)
				return null;

			// Returns null when no options were attached to the request.
			return message.Options.TryGetValue (ExtendedOptsKey, out var opts) ? opts : null;
		}
	}
}

using System.Net;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Provides a DelegatingHandler for <see cref="HttpClientWrapper" />, which will throw HttpRequestExceptions
	/// for any returned status codes >= 400
	/// </summary>
	public class HttpClientExceptionDelegatingHandler : DelegatingHandler
	{
		protected override async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// The request is sent before the opt-out is checked, so the options can be set any
			// time before sending.
			var rsp = await base.SendAsync (request, cancellationToken);

			if (request.Options.TryGetValue (new HttpRequestOptionsKey<bool> (DisableProperty), out var disabled) && disabled)
				return rsp;

			// Unauthorized responses throw their own type, before the general error path, so
			// callers can catch them separately.
			if (rsp.StatusCode == HttpStatusCode.Unauthorized)
				throw new HttpUnauthorizedException (rsp.ReasonPhrase);

			if (rsp.IsSuccessStatusCode)
				return rsp;

			string? responseString = null;
			try
			{
				// Failures while reading the body are ignored so the status-code exception is
				// still thrown.
				responseString = await rsp.Content.ReadAsStringAsync (cancellationToken);
			}
			catch
			{
				// ignored
			}

			var ex = new HttpRequestException ($"{(int)rsp.StatusCode} - {rsp.ReasonPhrase}")
			{
				Data = { ["StatusCode"] = rsp.StatusCode }
			};
			
			if (!string.IsNullOrEmpty (responseString))
				ex.Data["ResponseString"] = responseString;
			
			throw ex;
		}

		/// <summary>
		/// Provides a method to disable the exceptions for an individual request
		/// </summary>
		public static void DisableForRequest (HttpRequestMessage? request)
		{
			// A null request is ignored.
			request?.Options.Set (new HttpRequestOptionsKey<bool> (DisableProperty), true);
		}
		
		/// <summary>
		/// The same key text is used for setting and reading the opt-out option.
		/// </summary>
		private const string DisableProperty = "DisableClientExceptionDelegatingHandler";
	}
}

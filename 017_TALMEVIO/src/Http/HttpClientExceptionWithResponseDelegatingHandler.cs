using System.Net;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Like <see cref="HttpClientExceptionDelegatingHandler" />, throws HttpRequestExceptions for any returned status
	/// codes >= 400, but the exception also carries the response's status code in
	/// <see cref="HttpRequestException.StatusCode" />, so callers can filter on it.
	/// </summary>
	public class HttpClientExceptionWithResponseDelegatingHandler : DelegatingHandler
	{
		protected override async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var rsp = await base.SendAsync (request, cancellationToken);

			if (rsp.StatusCode == HttpStatusCode.Unauthorized)
				throw new HttpUnauthorizedException (rsp.ReasonPhrase);

			if (rsp.IsSuccessStatusCode)
				return rsp;

			string? responseString = null;
			try
			{
				responseString = await rsp.Content.ReadAsStringAsync (cancellationToken);
			}
			catch
			{
				// ignored, the status-code exception is still thrown
			}

			var ex = new HttpRequestException ($"{(int)rsp.StatusCode} - {rsp.ReasonPhrase}", null, rsp.StatusCode)
			{
				Data = { ["StatusCode"] = rsp.StatusCode }
			};

			if (!string.IsNullOrEmpty (responseString))
				ex.Data["ResponseString"] = responseString;

			throw ex;
		}
	}
}

using System.Net;
using System.Net.Http.Headers;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Provides a DelegatingHandler which appends a bearer "Authorization" header to each request and, when the
	/// service answers 401 Unauthorized, gets a refreshed token and sends the request once more.
	/// </summary>
	public class RefreshableAccessTokenDelegatingHandler : DelegatingHandler
	{
		private readonly IRefreshableAccessTokenProvider _accessTokenProvider;

		/// <inheritdoc cref="RefreshableAccessTokenDelegatingHandler"/>
		public RefreshableAccessTokenDelegatingHandler (IRefreshableAccessTokenProvider accessTokenProvider)
		{
			_accessTokenProvider = accessTokenProvider ?? throw new ArgumentNullException (nameof (accessTokenProvider));
		}

		protected override async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var jwt = await _accessTokenProvider.GetAccessTokenAsync (false);
			// As with AccessTokenDelegatingHandler, no token leaves the request's own header as it was.
			if (!string.IsNullOrWhiteSpace (jwt))
				request.Headers.Authorization = new AuthenticationHeaderValue ("Bearer", jwt);

			var rsp = await base.SendAsync (request, cancellationToken);
			if (rsp.StatusCode != HttpStatusCode.Unauthorized)
				return rsp;

			// Only one retry, and only when the refresh gives a different token; otherwise the 401
			// answer is returned as it is.
			var refreshedJwt = await _accessTokenProvider.GetAccessTokenAsync (true);
			if (string.IsNullOrWhiteSpace (refreshedJwt) || refreshedJwt == jwt)
				return rsp;

			rsp.Dispose ();
			request.Headers.Authorization = new AuthenticationHeaderValue ("Bearer", refreshedJwt);
			return await base.SendAsync (request, cancellationToken);
		}
	}
}

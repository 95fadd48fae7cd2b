/*
 * Attaches a bearer token to each outgoing request in an HttpClient handler pipeline. The token is
 * fetched from the injected provider on every send and set as the Authorization header when it is
 * not blank, and the request then goes on to the inner handler. The one-argument constructor
 * leaves the inner handler for the pipeline to assign; the other chains one explicitly.
 */
using System.Net.Http.Headers;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Provides a DelegatingHandler for <see cref="HttpClientWrapper" />, which will append an "Authorization" header to each request
	/// </summary>
	public class AccessTokenDelegatingHandler : DelegatingHandler
	{
		private readonly IAccessTokenProvider _accessTokenProvider;

		/// <inheritdoc cref="AccessTokenDelegatingHandler"/>
		public AccessTokenDelegatingHandler (IAccessTokenProvider accessTokenProvider)
		{
			_accessTokenProvider = accessTokenProvider ?? throw new ArgumentNullException (nameof (accessTokenProvider));
		}
		
		/// <inheritdoc cref="AccessTokenDelegatingHandler"/>
		public AccessTokenDelegatingHandler (HttpMessageHandler innerHandler, IAccessTokenProvider accessTokenProvider)
			: base (innerHandler)
		{
			_accessTokenProvider = accessTokenProvider ?? throw new ArgumentNullException (nameof (accessTokenProvider));
		}

		protected override async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var jwt = await _accessTokenProvider.GetAccessTokenAsync ();
			if (!string.IsNullOrWhiteSpace (jwt))
				request.Headers.Authorization = new AuthenticationHeaderValue ("Bearer", jwt);

			return await base.SendAsync (request, cancellationToken);
		}
	}
}

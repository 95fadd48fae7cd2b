/*
 * Thrown by HttpClientExceptionDelegatingHandler on 401 responses; it only forwards message and
 * inner exception to HttpRequestException.
 */
namespace TALMEVIO.Http
{
	public class HttpUnauthorizedException : HttpRequestException
	{
		public HttpUnauthorizedException () { }
		public HttpUnauthorizedException (string? message) : base (message) { }
		public HttpUnauthorizedException (string? message, Exception? innerException) : base (message, innerException) { }
	}
}

/*
 * An HttpRequestException subtype that callers can catch separately; it only forwards message and
 * inner exception.
 */
namespace TALMEVIO.Http
{
	public class HttpProductNotLicensedException : HttpRequestException
	{
		public HttpProductNotLicensedException () { }
		public HttpProductNotLicensedException (string? message) : base (message) { }
		public HttpProductNotLicensedException (string? message, Exception? innerException) : base (message, innerException) { }
	}
}

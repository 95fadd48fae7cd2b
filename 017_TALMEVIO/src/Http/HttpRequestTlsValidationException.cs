/*
 * An HttpRequestException that carries the request together with the certificate, chain and policy
 * errors from a failed TLS check, so a catcher can inspect why validation failed; certificate and
 * chain may be null.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace TALMEVIO.Http
{
	public class HttpRequestTlsValidationException : HttpRequestException
	{
		public HttpRequestTlsValidationException (HttpRequestMessage httpRequestMessage, X509Certificate2? cert, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
		{
			HttpRequestMessage = httpRequestMessage;
			Cert = cert;
			Chain = chain;
			SslPolicyErrors = sslPolicyErrors;
		}

		public HttpRequestMessage HttpRequestMessage { get; }
		public X509Certificate2? Cert { get; }
		public X509Chain? Chain { get; }
		public SslPolicyErrors SslPolicyErrors { get; }
	}
}

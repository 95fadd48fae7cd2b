using System.Security.Cryptography;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// usmHMAC192SHA256AuthProtocol: HMAC-SHA-256-192 (RFC 7860), 24 of the 32 HMAC octets.
	/// </summary>
	public class SHA256Authenticator : HMACAuthenticator
	{
		public SHA256Authenticator(USMConfig config_, byte[] engineID_) : base(config_, engineID_, HashAlgorithmName.SHA256, 24)
		{
		}
	}
}

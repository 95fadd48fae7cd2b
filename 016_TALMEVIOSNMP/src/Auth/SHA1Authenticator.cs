using System.Security.Cryptography;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// usmHMACSHAAuthProtocol: HMAC-SHA-96 (RFC 3414 section 7), 12 of the 20 HMAC octets.
	/// </summary>
	public class SHA1Authenticator : HMACAuthenticator
	{
		public SHA1Authenticator(USMConfig config_, byte[] engineID_) : base(config_, engineID_, HashAlgorithmName.SHA1, 12)
		{
		}
	}
}

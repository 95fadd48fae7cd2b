using System.Security.Cryptography;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// usmHMAC384SHA512AuthProtocol: HMAC-SHA-512-384 (RFC 7860), 48 of the 64 HMAC octets.
	/// </summary>
	public class SHA512Authenticator : HMACAuthenticator
	{
		public SHA512Authenticator(USMConfig config_, byte[] engineID_) : base(config_, engineID_, HashAlgorithmName.SHA512, 48)
		{
		}
	}
}

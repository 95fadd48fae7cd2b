using System.Security.Cryptography;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// usmHMACMD5AuthProtocol: HMAC-MD5-96 (RFC 3414 section 6), 12 of the 16 HMAC octets.
	/// </summary>
	public class MD5Authenticator : HMACAuthenticator
	{
		public MD5Authenticator(USMConfig config_, byte[] engineID_) : base(config_, engineID_, HashAlgorithmName.MD5, 12)
		{
		}
	}
}

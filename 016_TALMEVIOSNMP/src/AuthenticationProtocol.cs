namespace TALMEVIO.SNMP
{
	/// <summary>
	/// SNMPv3 USM authentication protocols: HMAC-MD5-96 and HMAC-SHA-96 (RFC 3414),
	/// HMAC-SHA-256-192 and HMAC-SHA-512-384 (RFC 7860).
	/// </summary>
	public enum AuthenticationProtocol
	{
		None,
		MD5,
		SHA1,
		SHA256,
		SHA512
	}
}

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// SNMPv3 USM privacy protocols: CBC-DES (RFC 3414), 3-DES-EDE and CFB128-AES (RFC 3826, with
	/// extended keys for 192 and 256 bits).
	/// </summary>
	public enum PrivacyProtocol
	{
		None,
		DES,
		TripleDES,
		AES128,
		AES192,
		AES256
	}
}

using TALMEVIO.SNMP.Messages.V3;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// SNMPv3 USM message authentication (RFC 3414 section 6, RFC 7860) and the key derivation
	/// the privacy protocols share.
	/// </summary>
	public interface IAuthenticator
	{
		/// <summary>
		/// Signs the message: msgAuthenticationParameters is zero-filled, the whole message is
		/// encoded and its truncated HMAC is written back into msgAuthenticationParameters.
		/// </summary>
		void PrepareOutgoingMessage(SNMPv3Message msg_);

		/// <summary>
		/// Checks the HMAC of a received message; throws AuthenticationException on a mismatch.
		/// </summary>
		void AuthenticateIncomingMessage(SNMPv3Message msg_);

		/// <summary>
		/// Derives the key localized to engineID_ from passphrase_ (RFC 3414 A.2: 1 MB of the
		/// repeated passphrase is hashed to Ku, then Kul = H(Ku | engineID | Ku)).
		/// </summary>
		byte[] PasswordToKey(byte[] passphrase_, byte[] engineID_);

		/// <summary>
		/// The localized key extended to keyLen_ octets by chaining: each further block is the
		/// previous block run through PasswordToKey again. Longer keys are cut to keyLen_.
		/// </summary>
		byte[] GetChainedKey(byte[] passphrase_, byte[] engineID_, int keyLen_);
	}
}

/*
 * Provides the shared SNMPv3 privacy path for block ciphers, and leaves algorithm setup, IV
 * derivation and key slicing to subclasses. The constructor fixes the secret key once. Encrypt
 * then draws a fresh salt, stores it in the message's privacy parameters and derives the IV from
 * it. Decrypt reads that salt back from the incoming message to rebuild the same IV, then parses
 * the plaintext into a ScopedPDU. Each call creates and disposes its own algorithm instance.
 */
using System.IO;
using System.Security.Cryptography;
using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages.V3;

namespace TALMEVIO.SNMP.Privacy;

public abstract class SymmetricAlgorithmEncryptor : IEncryptor
{
	protected USMConfig _config;
	protected USMDiscoveryData _discoveryData;
	protected ISaltGenerator _saltGen;
	/// <summary>
	/// Block multiple for padding. Plaintext is padded to it before encryption, and ciphertext is
	/// zero-extended to it before decryption; a value of 1 skips the extension in Decrypt.
	/// </summary>
	protected int _encryptedLengthDivisibleBy;
	/// <summary>
	/// Key material that subclasses slice in GetKey and GetIV. It has secretKeyLen_ bytes when
	/// derived; when pre-localized it is the passphrase exactly as configured.
	/// </summary>
	protected byte[] _secretKey;

	protected abstract SymmetricAlgorithm GetAlgorithm();

	protected abstract byte[] GetIV(byte[] salt_);

	protected abstract byte[] GetKey();

	protected SymmetricAlgorithmEncryptor(USMConfig config_, IAuthenticator auth_,
		USMDiscoveryData discoveryData_, ISaltGenerator saltGen_, int secretKeyLen_,
		int encryptedLengthDivisibleBy_ = 1)
	{
		_config = config_;
		_discoveryData = discoveryData_;
		_saltGen = saltGen_;
		_encryptedLengthDivisibleBy = encryptedLengthDivisibleBy_;

		// A pre-localized passphrase is used as the key unchanged. Otherwise the authenticator
		// derives secretKeyLen_ bytes bound to the engine ID, so the discovery data must hold
		// EngineID before construction.
		if (config_.PrivIsPreLocalized) _secretKey = config_.PrivPassphrase;
		else _secretKey = auth_.GetChainedKey(_config.PrivPassphrase, discoveryData_.EngineID, secretKeyLen_);
	}

	public void Encrypt(SNMPv3Message msg_)
	{
		if (msg_ == null) throw new EncryptionException("Cannot encrypt a null SNMPv3 message");
		if (msg_.ScopedPDU == null) throw new EncryptionException("Message does not contain a Scoped PDU for encryption");

		using (var alg = GetAlgorithm())
		{
			byte[] salt = _saltGen.GetNextSalt(_discoveryData);
			// The salt travels in msgPrivacyParameters so the receiver can rebuild the IV; Decrypt
			// rejects a salt whose length differs from the generator's.
			msg_.SecurityParameters.PrivacyParameters = salt;

			alg.IV = GetIV(salt);
			alg.Key = GetKey();

			using (var transform = alg.CreateEncryptor())
			{
				using (var outStream = new MemoryStream())
				{
					using (var encStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write))
					{
						// The PDU is serialized already padded to a multiple of the block size,
						// because the algorithm's own padding is set to none or zeros and the
						// length must line up.
						byte[] input = msg_.ScopedPDU.ToByteArray(_encryptedLengthDivisibleBy);

						encStream.Write(input, 0, input.Length);
						// Flushing inside the using block pushes the last block into outStream
						// before ToArray reads it.
						encStream.FlushFinalBlock();

						msg_.EncryptedPDU = new OctetString(outStream.ToArray());
					}
				}
			}
		}
	}

	public void Decrypt(SNMPv3Message msg_)
	{
		if (msg_ == null) throw new EncryptionException("Cannot decrypt a null SNMPv3 message");
		if (msg_.EncryptedPDU == null || msg_.EncryptedPDU.GetContentLength() == 0)
			throw new EncryptionException("Message does not contain an encrypted PDU");
		if (msg_.SecurityParameters.PrivacyParameters == null || (msg_.SecurityParameters.PrivacyParameters.Length != _saltGen.GetSaltLengthInBytes()))
			throw new EncryptionException("The msgPrivacyParameters does not contain the expected salt length");

		byte[] decrypted;

		using (var alg = GetAlgorithm())
		{
			alg.Key = GetKey();
			// Boots and time from the incoming message are copied into the shared discovery data
			// before GetIV runs, so a subclass that uses them in its IV gets the sender's values.
			_discoveryData.EngineBoots = msg_.SecurityParameters.AuthoritativeEngineBoots;
			_discoveryData.EngineTime = msg_.SecurityParameters.AuthoritativeEngineTime;
			alg.IV = GetIV(msg_.SecurityParameters.PrivacyParameters);

			using (var transform = alg.CreateDecryptor())
			{
				using (var outStream = new MemoryStream())
				{
					using (var descStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write))
					{
						// there are issues decrypting with the .NET crypto library
						// when there is padding in the encrypted data. We'll pad the
						// data here
						var encrypted = msg_.EncryptedPDU.Bytes;
						int encryptedLen = encrypted.Length;

						if (_encryptedLengthDivisibleBy > 1
							&& encryptedLen % _encryptedLengthDivisibleBy != 0)
						{
							// Zero bytes extend the ciphertext to the next block multiple; with 20
							// bytes and blocks of 8, padBy is 8 - 20 % 8 = 4 and the buffer grows
							// to 24.
							int padBy = _encryptedLengthDivisibleBy - encryptedLen % _encryptedLengthDivisibleBy;
							byte[] newEncrypted = new byte[encryptedLen + padBy];

							System.Array.Copy(encrypted, newEncrypted, encryptedLen);
							encrypted = newEncrypted;
						}

						descStream.Write(encrypted, 0, encrypted.Length);
						descStream.FlushFinalBlock();

						decrypted = outStream.ToArray();

						// Always trim output to the original encrypted length to discard
						// any padding that was added during encryption/decryption
						if (decrypted.Length > encryptedLen)
						{
							// In the 20-byte example, the 24 decrypted bytes are cut back to the
							// 20 that were received.
							byte[] trimmed = new byte[encryptedLen];
							System.Array.Copy(decrypted, trimmed, encryptedLen);
							decrypted = trimmed;
						}
					}
				}
			}
		}

		var scopedPDU = new ScopedPDU();
		// The plaintext is parsed as BER into a new ScopedPDU, which replaces any scoped PDU the
		// message already held.
		BERCodec.Read(scopedPDU, decrypted);
		msg_.ScopedPDU = scopedPDU;
	}

	/// <summary>
	/// Reports whether the IV needs engine boots and time; subclasses override it, and the base
	/// answer is false.
	/// </summary>
	public virtual bool RequiresEngineTime() { return false; }
}

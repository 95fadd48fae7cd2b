/*
 * Implements 3-DES privacy in CBC mode on top of the base class flow. It asks for a 32-byte
 * localized key and 8-byte block padding, with a random-integer salt generator. Bytes 0-23 of that
 * key form the cipher key, and bytes 24-31 are mixed with the 8-byte salt to form the IV.
 */
using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages.V3;
using System.Security.Cryptography;

namespace TALMEVIO.SNMP.Privacy;

public class TripleDESEncryptor : SymmetricAlgorithmEncryptor
{
	public TripleDESEncryptor(Config.USMConfig config_, IAuthenticator auth_, USMDiscoveryData discoveryData_) :
		base(config_, auth_, discoveryData_, new RandomIntSaltGenerator(auth_), 32, 8) { }

	protected override SymmetricAlgorithm GetAlgorithm()
	{
#pragma warning disable CA5351 // 3-DES-EDE is the privacy protocol implemented by this encryptor
		var alg = TripleDES.Create();
#pragma warning restore CA5351
		alg.Mode = CipherMode.CBC;
		// The cipher adds no padding because the base class already pads plaintext and ciphertext
		// to multiples of 8.
		alg.Padding = PaddingMode.None;
		alg.KeySize = 192;
		alg.BlockSize = 64;
		return alg;
	}

	protected override byte[] GetIV(byte[] salt_)
	{
		if (salt_ == null) throw new EncryptionException("Cannot generate IV from a null salt");
		if (salt_.Length != 8) throw new EncryptionException("Expected salt of length 8, but received length {0}", salt_.Length);

		// Each IV byte is the salt byte XOR key byte 24+i; for example, salt 0x0F with key byte
		// 0xF0 gives 0xFF.
		var iv = new byte[8];
		for (int i = 0; i < iv.Length; i++)
			iv[i] = (byte)(salt_[i] ^ _secretKey[24 + i]);

		return iv;
	}

	protected override byte[] GetKey()
	{
		// The 24 bytes form three 8-byte subkeys, and the check below throws if any two of them
		// are equal.
		var key = new byte[24];
		for (int i = 0; i < key.Length; i++)
			key[i] = _secretKey[i];

		// verify the keys are right
		if (AreEightBytesEqual(key, 0, 8) || AreEightBytesEqual(key, 8, 16) || AreEightBytesEqual(key, 0, 16))
			throw new EncryptionException("Invalid secret key for use with 3-DES encryption.");

		return key;
	}

	/// <summary>
	/// Compares the 8 bytes starting at index1_ with those at index2_ and returns false at the
	/// first mismatch.
	/// </summary>
	private static bool AreEightBytesEqual(byte[] buffer_, int index1_, int index2_)
	{
		for (int i = 0; i < 8; i++)
			if (buffer_[index1_ + i] != buffer_[index2_ + i]) return (false);
		return (true);
	}
}

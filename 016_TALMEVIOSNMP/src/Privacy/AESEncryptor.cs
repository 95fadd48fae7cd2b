using System;
using System.Security.Cryptography;
using TALMEVIO.SNMP.Transport;
using TALMEVIO.SNMP.Messages.V3;
using TALMEVIO.SNMP.BER;
using File = System.IO.File;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Privacy
{
	public class AESEncryptor : SymmetricAlgorithmEncryptor
	{
		int _keySize = 128;

		public AESEncryptor(USMConfig cfg_, Auth.IAuthenticator auth_, USMDiscoveryData discoveryData_, int keySizeBits_ = 128) : base(cfg_, auth_, discoveryData_,
			new RandomLongSaltGenerator(), keySizeBits_ / 8, 16) // AES block size is constant for all keys.
		{
			_keySize = keySizeBits_;
		}

		protected override SymmetricAlgorithm GetAlgorithm()
		{
			var aes = Aes.Create();
			aes.KeySize = _keySize;
			aes.FeedbackSize = 128;
			aes.BlockSize = 128;
			// CFB with a 128-bit feedback size acts as a stream cipher, so the zero padding does
			// not change the output length.
			aes.Padding = PaddingMode.Zeros;
			aes.Mode = CipherMode.CFB;
			return aes;
		}

		protected override byte[] GetIV(byte[] salt_)
		{
			if (salt_ == null)
			{
				throw new Exceptions.EncryptionException("Cannot generate IV from a null salt");
			}

			if (salt_.Length != 8)
			{
				throw new Exceptions.EncryptionException("Expected salt of length 8, but received length {0}", salt_.Length);
			}

			// The IV is boots (4 bytes), then time (4 bytes), then salt (8 bytes), each
			// big-endian; boots 1 gives bytes 0,0,0,1.
			var iv = new Byte[16]; // AES IVs must be 16 bytes long per draft RFC (unlike DES which are 8 bytes long).

			// Concatenate the agent's 32-bit boots counter with its 32-bit time counter.

			int v = _discoveryData.EngineBoots;
			iv[0] = (byte)(v >> 24);
			iv[1] = (byte)(v >> 16);
			iv[2] = (byte)(v >> 8);
			iv[3] = (byte)v;

			v = _discoveryData.EngineTime;
			iv[4] = (byte)(v >> 24);
			iv[5] = (byte)(v >> 16);
			iv[6] = (byte)(v >> 8);
			iv[7] = (byte)v;

			// Concatenate the 64-bit random salt with the concatenated boots counter and time counter.

			for (int i = 0; i < 8; i++)
			{
				iv[i + 8] = salt_[i];
			}

			return iv;
		}

		protected override byte[] GetKey()
		{
			// The whole secret key is returned, so its length must match the key size chosen at
			// construction.
			return _secretKey; // AES uses full length keys.
		}

		public override bool RequiresEngineTime()
		{
			return true;
		}
	}
}

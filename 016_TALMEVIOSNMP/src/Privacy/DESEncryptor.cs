using System;
using System.Security.Cryptography;
using TALMEVIO.SNMP.Transport;
using TALMEVIO.SNMP.Messages.V3;
using TALMEVIO.SNMP.BER;
using File = System.IO.File;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.SNMP.Privacy
{
	// Implementation of the CBC-DES symmetric privacy protocol defined in RFC3414 Section 8.
	public class DESEncryptor : SymmetricAlgorithmEncryptor
	{
		public DESEncryptor(USMConfig cfg_,
							IAuthenticator auth_,
							USMDiscoveryData discoveryData_) : base(cfg_, auth_, discoveryData_, new RandomIntSaltGenerator(), 16, 8)
		{
		}

		protected override SymmetricAlgorithm GetAlgorithm()
		{
			DES des = DES.Create();
			des.Mode = CipherMode.CBC;
			des.Padding = System.Security.Cryptography.PaddingMode.Zeros;
			des.KeySize = 64;
			return des;
		}

		protected override byte[] GetKey()
		{
			 // DES takes the first 8 bytes of the keystring as its key.
			
			var key = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				// This requires the secret key to be at least 16 bytes, since GetIV reads bytes 8
				// to 15.
				key[i] = _secretKey[i];
			}

			return key;
		}

		protected override byte[] GetIV(Byte[] salt_)
		{
			if (salt_ == null)
			{
				throw new Exceptions.EncryptionException("Cannot generate IV from a null salt");
			}

			if (salt_.Length != 8)
			{
				throw new Exceptions.EncryptionException("Expected salt of length 8, but received length {0}", salt_.Length);
			}

			// DES takes the next 8 bytes of the keystring as its IV, XORed with the 64bit salt.

			var iv = new Byte[8];
			for (int i = 0; i < 8; i++)
			{
				// Each IV byte is the matching pre-IV key byte XORed with the salt; the receiver
				// needs the same salt to rebuild it.
				iv[i] = (byte)(_secretKey[i + 8] ^ salt_[i]);
			}

			return iv;
		}
	}
}

using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.Messages.V3;
using System;
using System.Security.Cryptography;

namespace TALMEVIO.SNMP.Privacy
{
	public class RandomIntSaltGenerator : ISaltGenerator
	{
		private IAuthenticator? _auth;

		private int _seed = RandomNumberGenerator.GetInt32(int.MaxValue);

		public RandomIntSaltGenerator(IAuthenticator auth_ = null)
		{
			_auth = auth_;
		}

		public int GetNextLocalValue()
		{
			// The counter is incremented atomically so concurrent messages never receive the same
			// value.
			return System.Threading.Interlocked.Increment(ref _seed);
		}

		public byte[] GetNextSalt(USMDiscoveryData data_)
		{
			return GetNextSalt(data_.EngineBoots, data_.EngineID);
		}

		/// <summary>
		/// The salt is boots in bytes 0 to 3 and the local counter in bytes 4 to 7, both
		/// big-endian; boots 2 and counter 5 give 0,0,0,2,0,0,0,5.
		/// </summary>
		public byte[] GetNextSalt(int engineBoots_, byte[] engineID_)
		{
			var b = new Byte[8];

			// Insert the agent's 32-bit boots counter.

			int x = engineBoots_;
			b[0] = (byte)(x >> 24);
			b[1] = (byte)(x >> 16);
			b[2] = (byte)(x >> 8);
			b[3] = (byte)x;

			// Insert a 32-bit local 64-bit salt. RFC 3414 just uses a 64-bit crypto-random value, but we use an incrementing counter.

			x = GetNextLocalValue();
			b[4] = (byte)(x >> 24);
			b[5] = (byte)(x >> 16);
			b[6] = (byte)(x >> 8);
			b[7] = (byte)x;

			// Optionally XOR the salt with the authoritative engine ID using the auth protocol to avoid low entropy outputs in some non-random salt mixing algorithms (such as in DES CBC).

			if (_auth != null)
			{
				// With an authenticator, the eight bytes are replaced by the first eight bytes of
				// the derived output, so that output must be at least eight bytes long.
				var engineSalt = _auth.PasswordToKey(b, engineID_);

				for (int i = 0; i < b.Length; i++)
				{
					b[i] = engineSalt[i];
				}
			}

			return b;
		}

		public int GetSaltLengthInBytes()
		{
			return 8;
		}
	}
}

using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.Messages.V3;
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace TALMEVIO.SNMP.Privacy
{
	public class RandomLongSaltGenerator : ISaltGenerator
	{
		private long _seed = GetRandomLong();

		public static long GetRandomLong()
		{
			Byte[] b = new Byte[8];
			RandomNumberGenerator.Fill(b);

			// Incrementing local 64-bit salt.
			// RFC 3414 just uses a crypto-random value, but there is a chance of random initialization eventually repeating, in which case an incrementing counter is better.

			return BitConverter.ToInt64(b, 0);
		}

		public long GetNextLocalValue()
		{
			// The counter wraps when it overflows, so after 2^64 salts values begin to repeat.
			return System.Threading.Interlocked.Increment(ref _seed);
		}

		public byte[] GetNextSalt(USMDiscoveryData data_)
		{
			return GetNextSalt();
		}

		public byte[] GetNextSalt()
		{
			var buffer = new Byte[8];

			// Insert the 64-bit local value.

			long x = GetNextLocalValue();
			// The value is written big-endian; 1 becomes seven zero bytes followed by 1.
			buffer[0] = (byte)(x >> 56);
			buffer[1] = (byte)(x >> 48);
			buffer[2] = (byte)(x >> 40);
			buffer[3] = (byte)(x >> 32);
			buffer[4] = (byte)(x >> 24);
			buffer[5] = (byte)(x >> 16);
			buffer[6] = (byte)(x >> 8);
			buffer[7] = (byte)x;

			return buffer;
		}

		public int GetSaltLengthInBytes()
		{
			return 8;
		}
	}
}

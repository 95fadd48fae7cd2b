/*
 * Derives a hex CSRF token from a hex session id and the current time. The session bytes are
 * hashed with 32-bit FNV-1, and the hash and a timestamp are packed into a 16-byte block. That
 * block is encrypted with a key built from the hash itself, so one session id always yields the
 * same key while the time makes each token differ.
 */
using System;
using System.Text;
using TALMEVIO.PersonalPrint.Service.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public class CSRFTokenGenerator : ICSRFTokenGenerator
    {
        private TimeProvider _timeProvider;

        private readonly uint FNV1_32_INIT;
        private readonly uint FNV_32_PRIME;

        public CSRFTokenGenerator(TimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
            // Standard 32-bit FNV offset basis and prime.
            FNV1_32_INIT = 2166136261u; // 2166136261;
            FNV_32_PRIME = 16777619u; // 16777619;
        }

        public string GenerateToken(string sessionID)
        {
            byte[] buf = HexStringToByteArray(sessionID);
            // Layout: bytes 0-3 hold the hash, 4-11 the whole seconds since the Unix epoch, and
            // 12-15 the millisecond part (0-999), filling exactly 16 bytes.
            byte[] ctoken = new byte[16];
            uint fh = FnvHash32(buf, FNV1_32_INIT);
            byte[] fhb = BitConverter.GetBytes(fh);
            Buffer.BlockCopy(fhb, 0, ctoken, 0, fhb.Length);
            TimeSpan currentUTC = _timeProvider.GetUtcNow() - (DateTimeOffset)new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            ulong sec = (ulong)currentUTC.TotalSeconds;

            byte[] secBytes = BitConverter.GetBytes(sec);
            Buffer.BlockCopy(secBytes, 0, ctoken, fhb.Length, secBytes.Length);
            byte[] milsecBytes = BitConverter.GetBytes(currentUTC.Milliseconds);
            Buffer.BlockCopy(milsecBytes, 0, ctoken, (fhb.Length + secBytes.Length), milsecBytes.Length);
            string rstr = ByteArrayToHexString(fhb);
            // The key text is the hash in hex followed by half the hash in hex, 16 characters in
            // all; integer division means hash 5 gives 2 for the second part.
            fh /= 2;
            fhb = BitConverter.GetBytes(fh);
            rstr += ByteArrayToHexString(fhb);
            byte[] rkey = Encoding.UTF8.GetBytes(rstr);
            byte[] toker = BinaryAesCipher.Encrypt(ctoken, rkey);
            return ByteArrayToHexString(toker);
        }

        private uint FnvHash32(byte[] buf, uint hash)
        {
            // FNV-1 order: multiply first, then XOR in the byte.
            foreach (byte b in buf)
            {
                hash *= FNV_32_PRIME;
                hash ^= b;
            }

            return hash;
        }

        private static byte[] HexStringToByteArray(string hexString)
        {
            byte[] byteArray = new byte[hexString.Length / 2];
            // Reads two characters per byte, e.g. "0aFF" gives 0x0A, 0xFF. An odd-length string
            // throws on the final Substring, and a non-hex character throws in Convert.ToByte.
            for (int i = 0; i < hexString.Length; i += 2)
            {
                byteArray[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }
            return byteArray;
        }
        private static string ByteArrayToHexString(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;

namespace TALMEVIO.Security
{
    /// <summary>
    /// Provides helper methods to parse SID objects
    /// </summary>
    public static class SecurityIdentifierParser
    {
        /// <summary>
        /// Attempts to parse a byte array that represents a binary SID into a string value
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(byte[] binary, out string result)
        {
            result = null;
            // Eight bytes is the fixed header: revision, sub-authority count and a six-byte
            // authority.
            if (binary == null || binary.Length < 8)
                return false;

            StringBuilder sidString = new StringBuilder("S-");

            // First byte is the revision level
            sidString.Append((int)binary[0]);

            // Second byte is a count of the number of sub authorities
            int subAuthorityCount = (int)binary[1];
            // The binary SID must be exactly: 8 + 4 * Number of sub authorities
            if (binary.Length != (8 + 4 * subAuthorityCount))
                return false;

            UInt64 authority = 0;
            // Bytes 2 - 7 are 48 bit authority ID MSB
            authority |= binary[2];
            authority <<= 8;
            authority |= binary[3];
            authority <<= 8;
            authority |= binary[4];
            authority <<= 8;
            authority |= binary[5];
            authority <<= 8;
            authority |= binary[6];
            authority <<= 8;
            authority |= binary[7];
            sidString.Append('-').Append(authority);
            
            int subAuthorityOffset = 8;
            //Read each Sub Authority
            for (int subAuth = 0; subAuth < subAuthorityCount; subAuth++)
            {
                UInt32 subAuthority = 0;
                // Bytes 0 - 3 of SubAuthority are 32 bit LSB
                subAuthority |= (UInt32)(binary[subAuthorityOffset + 3]);
                subAuthority <<= 8;
                subAuthority |= (UInt32)(binary[subAuthorityOffset + 2]);
                subAuthority <<= 8;
                subAuthority |= (UInt32)(binary[subAuthorityOffset + 1]);
                subAuthority <<= 8;
                subAuthority |= (UInt32)(binary[subAuthorityOffset]);

                sidString.Append('-').Append(subAuthority);
                subAuthorityOffset += 4;
            }

            result = sidString.ToString();
            return true;
        }

        public static byte[] ToBinarySid(string sid)
        {
            if (string.IsNullOrEmpty(sid))
                return null;

            if (!sid.StartsWith("S-"))
                return null;

            var sidParts = sid.Substring(2).Split('-');
            // At least a revision, an authority and one sub-authority are required, so "S-1-5" is
            // rejected.
            if (sidParts.Length < 3)
                return null;

            // Dump out the revision level...
            if (!uint.TryParse(sidParts[0], out uint revLevel))
                return null;
            if (revLevel > 255)
                return null;

            // Dump out the Authority (max length allows 48 bits = 281474976710655)
            if (!ulong.TryParse(sidParts[1], out ulong authority))
                return null;
            // 281474976710655 is 2^48 - 1, the largest value that fits the six authority bytes.
            if (authority > 281474976710655)
                return null;

            List<uint> subAuths = new List<uint>();
            for (var i =  2; i < sidParts.Length; i++)
            {
                if (!uint.TryParse(sidParts[i], out uint subAuth))
                    return null;
                subAuths.Add(subAuth);
            }

            var result = new byte[8 + (subAuths.Count * 4)];
            result[0] = (byte)revLevel;
            // A count above 255 wraps in this byte cast, so callers should keep sub-authorities to
            // at most 255.
            result[1] = (byte)subAuths.Count;
            result[2] = (byte)((authority & 0xFF0000000000) >> 40);
            result[3] = (byte)((authority & 0x00FF00000000) >> 32);
            result[4] = (byte)((authority & 0x0000FF000000) >> 24);
            result[5] = (byte)((authority & 0x000000FF0000) >> 16);
            result[6] = (byte)((authority & 0x00000000FF00) >> 8);
            result[7] = (byte)(authority & 0x0000000000FF);

            int subAuthIndex = 8;
            foreach (var subAuth in subAuths)
            {
                result[subAuthIndex++] = (byte)(subAuth & 0x000000FF);
                result[subAuthIndex++] = (byte)((subAuth & 0x0000FF00) >> 8);
                result[subAuthIndex++] = (byte)((subAuth & 0x00FF0000) >> 16);
                result[subAuthIndex++] = (byte)((subAuth & 0xFF000000) >> 24);
            }
            
            return result;
        }
    }
}

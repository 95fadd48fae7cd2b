using System;
using System.Text;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Byte counting and hex helpers used by the BER encoders.
    /// </summary>
    public static class BERUtils
    {
        /// <summary>
        /// Indicates to consider bit 8.
        /// </summary>
        public enum Bit8Mode
        {
            /// <summary>
            /// Avoids the provided octet to be in the leading octet and assures
            /// that the octet is following a byte with bit 8 set.
            /// </summary>
            RequireBit8Set,
            /// <summary>
            /// Avoids the provided octet to be in the leading octet and assures
            /// that the leading octet does not have bit 8 set.
            /// </summary>
            DoNotAllowBit8,
            /// <summary>
            /// Avoids the provided octet to be in the leading octet and ignores bit 8.
            /// </summary>
            IgnoreBit8
        }

        /// <summary>
        /// Gets the number of octets required to represent the 32bit <paramref name="value_"/>, where leading octets
        /// where ignored.
        /// </summary>
        /// 
        /// <param name="value_">32bit value.</param>
        /// <param name="match_">Octet to ignore.</param>
        /// <param name="bit8Mode_">How bit 8 of the leading octet is considered.</param>
        /// 
        /// <returns>The number of octets to represent the number.</returns>
        public static int GetOctetsNotPrecededByValue(int value_, byte match_, BERUtils.Bit8Mode bit8Mode_)
        {
            int count = 1; // always at least 1
            int val = value_;
            
            // count ends as the position of the highest byte that differs from match_, so leading
            // match_ bytes are dropped. For example, 0x00001234 with match 0 gives 2.
            for(int i = 0; i < 4; i++)
            {
                if((val & 0xFF) != match_)
                {
                    count = i+1;
                }
                val >>=  8;
            }

            // check first byte of count still contains bit 8 for positive numbers, and
            // doesn't contain bit 8 for negative numbers by adding 1
            if (count < 4 && bit8Mode_ != BERUtils.Bit8Mode.IgnoreBit8)
            {
                // The shift uses the original value_, not the shifted loop copy.
                bool bSet = ((byte)((value_ >> ((count-1)*8)) & 0xFF) & 0x80) == 0x80;
                if(bit8Mode_ == Bit8Mode.DoNotAllowBit8 && bSet)
                {
                    count++;
                }
                else if(bit8Mode_ == Bit8Mode.RequireBit8Set && !bSet)
                {
                    count++;
                }
            }
            
            return count;
        }

        /// <summary>
        /// Gets the number of octets required to represent the 32bit <paramref name="value_"/>, where leading octets
        /// where ignored.
        /// </summary>
        /// 
        /// <param name="value_">32bit value.</param>
        /// <param name="match_">Octet to ignore.</param>
        /// 
        /// <returns>The number of octets to represent the number.</returns>
        public static int GetOctetsNotPrecededByValue(uint value_, byte match_)
        {
            int count = 1; // always at least 1
            uint val = value_;

            for (int i = 0; i < 4; i++)
            {
                if ((val & 0xFF) != match_)
                {
                    count = i + 1;
                }
                val >>= 8;
            }

            return count;
        }

        /// <summary>
        /// Gets the number of octets required to represent the 64bit <paramref name="value_"/>, where leading octets
        /// where ignored.
        /// </summary>
        /// 
        /// <param name="value_">64bit value.</param>
        /// <param name="match_">Octet to ignore.</param>
        /// 
        /// <returns>The number of octets to represent the number.</returns>
        public static int GetOctetsNotPrecededByValue(ulong value_, byte match_)
        {
            int count = 1; // always at least 1
            ulong val = value_;

            for (int i = 0; i < 8; i++)
            {
                if ((val & 0xFF) != match_)
                {
                    count = i + 1;
                }
                val >>= 8;
            }

            return count;
        }

        /// <summary>
        /// Lowercase digits; the output is always lowercase hex.
        /// </summary>
        private const string HEX_CHARS = "0123456789abcdef";

        /// <summary>
        /// Returns a string of hex characters representing a byte array.
        /// </summary>
        /// <param name="bytes_">The array of bytes to convert.</param>
        public static string BytesToHex(byte[] bytes_, string prefix_ = "0x")
        {
            // Null or empty input gives an empty string with no prefix.
            if(bytes_ == null || bytes_.Length == 0)
            {
                return String.Empty;
            }

            return BytesToHex(bytes_, 0, bytes_.Length, prefix_);
        }
        /// <summary>
        /// Returns a string of hex characters representing a byte array using the specified starting point and length.
        /// </summary>
        /// <param name="bytes_">The array of bytes to convert.</param>
        /// <param name="startIdx_">The index within the array to start at.</param>
        /// <param name="len_">The number of bytes to include in the result.</param>
        public static string BytesToHex(byte[] bytes_, int startIdx_, int len_, string prefix_ = "0x")
        {
            if(bytes_ == null || bytes_.Length == 0)
            {
                return String.Empty;
            }

            // A start at or past the end gives an empty string; len_ is cut down to the bytes that
            // are there.
            if(startIdx_ > bytes_.Length-1)
            {
                return String.Empty;
            }
            
            int endIdx = Math.Min(startIdx_ + len_, bytes_.Length);

            StringBuilder sb = new StringBuilder(prefix_ ?? String.Empty);
            for (int i = startIdx_; i < endIdx; i++)
            {
                sb.Append(HEX_CHARS[bytes_[i] >> 4]).Append(HEX_CHARS[bytes_[i] & 0xF]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the number of bytes needed to represent the supplied data value
        /// as var-len qty (7 bits per byte).
        /// </summary>
        /// 
        /// <param name="value_">The value of the variable-length quantity.</param>
        /// 
        /// <returns>The number of bytes.</returns>
        public static int GetVLQLength(uint value_)
        {
            // Returns 1 for values up to 127, 2 up to 16383, and so on, with 5 for anything
            // needing more than 28 bits.
            for (int bits = 7; bits < 32; bits += 7)
            {
                if (value_ <= ~(-1 << bits))
                {
                    return bits / 7;
                }
            }
            return 5;
        }
    }
}

/*
 * Serializes a BER value into a new byte array. GetLength sizes the whole tag, length and content
 * encoding, RoundUp pads that size to the requested multiple, and WriteValue fills the array from
 * index 0.
 */
using System;

namespace TALMEVIO.SNMP.BER
{
    public static class BERValueExtensions
    {
        public static byte[] ToByteArray(this IBERValue value_, int ensureLenMultipleOf_ = 1)
        {
            // Any padding bytes after the encoding stay zero, since new arrays are zero-filled.
            byte[] octets = new byte[RoundUp(BERCodec.GetLength(value_), ensureLenMultipleOf_)];
            BERCodec.WriteValue(value_, octets, 0);
            return octets;
        }

        // --
        private static int RoundUp(int val_, int multiple_)
        {
            if (val_ < 0)
            {
                throw new InvalidOperationException("Rounding up negative numbers is not supported");
            }

            if (multiple_ <= 1)
            {
                return val_;
            }

            int rem = (val_ % multiple_);
            if (rem == 0)
            {
                return val_;
            }

            // E.g. val 10 and multiple 8 give rem 2, so 10 + 8 - 2 = 16.
            return val_ + multiple_ - rem;
        }
    }
}

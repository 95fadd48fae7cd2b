/*
 * Holds a signed 32-bit integer and encodes it as the shortest big-endian two's-complement
 * content. GetContentLength picks the byte count, WriteContent emits that many bytes, and
 * ReadContent sign-extends whatever 0 to 4 bytes it receives.
 */
using TALMEVIO.SNMP.Exceptions;
using System.Globalization;

namespace TALMEVIO.SNMP.BER
{
    public class Integer32 : IBERValue
    {
        private int _value;
        public int Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        // --
        public Integer32()
        {
            this._value = 0;
        }

        // --
        public Integer32(int value_)
        {
            this._value = value_;
        }
        
        // --
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.Integer32Tag;
        }

        // --
        private static void CheckLength(int len_)
        {
            if (len_ < 0 || len_ > 4)
            {
                throw new BERException("INTEGER length must be between 0 and 4, but received {0}", len_);
            }
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            this._value = 0;

            if (len_ == 0)
            {
                // Zero-length content decodes as 0.
                return;
            }

            int offset = offset_;

            // Starting from -1 (all ones) sign-extends short negatives. E.g. bytes FF 7F: (-1 <<
            // 8) | 0xFF = -1, then (-1 << 8) | 0x7F = -129.
            if ((buffer_[offset] & 0x80) == 0x80) // bit 8 set indicate negative number
            {
                this._value = -1;
            }

            for(int i = 0; i < len_; i++)
            {
                this._value <<= 8;
                this._value |= buffer_[offset++];
            }
        }
        
        // --
        public int GetContentLength()
        {
            int len = 1;
            // Negatives drop leading 0xFF bytes but keep a leading byte with bit 8 set, and
            // positives drop leading 0x00 bytes but keep bit 8 clear. E.g. 128 needs 00 80 (2
            // bytes), and -129 needs FF 7F.
            if (this._value < 0)
            {
                len = BERUtils.GetOctetsNotPrecededByValue(this._value, 0xFF, BERUtils.Bit8Mode.RequireBit8Set);
            }
            else
            {
                len = BERUtils.GetOctetsNotPrecededByValue(this._value, 0x00, BERUtils.Bit8Mode.DoNotAllowBit8);
            }
            return len;
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            int cnt = this.GetContentLength();
            
            int val = this._value;

            int offset = offset_;
            // Bytes are filled from the last position backwards, low byte first. The arithmetic
            // shift carries the sign bits along for negatives.
            for(int i = 0; i < cnt; i++)
            {
                buffer_[offset + (cnt - i - 1)] = (byte) (val & 0xFF);
                val >>= 8;
            }
        }

        // --
        public override string ToString()
        {
            return this.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}

using TALMEVIO.SNMP.Exceptions;
using System.Globalization;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI Unsigned32 value: a non-negative BER integer, so a value with bit 8 set in its
    /// leading octet gets a 0x00 octet in front (0x80000000 takes five octets).
    /// </summary>
    public class Unsigned32 : IBERValue
    {
        private uint _value;
        public uint Value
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
        public Unsigned32()
        {
            this._value = 0;
        }

        // --
        public Unsigned32(uint value_)
        {
            this._value = value_;
        }

        // --
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.Unsigned32Tag;
        }

        // --
        private static void CheckLength(int len_)
        {
            if (len_ < 0 || len_ > 5)
            {
                throw new BERException("Unsigned32 length must be between 0 and 5, but received {0}", len_);
            }
        }

        // --
        public int GetContentLength()
        {
            int len = BERUtils.GetOctetsNotPrecededByValue(this._value, 0);
            // sign octet when the leading octet has bit 8 set
            if (((this._value >> ((len - 1) * 8)) & 0x80) == 0x80)
            {
                len++;
            }
            return len;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            this._value = 0;
            for (int i = 0; i < len_; i++)
            {
                // a leading 0x00 sign octet shifts out of the 32 bits
                this._value <<= 8;
                this._value |= buffer_[offset_ + i];
            }
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            uint value = this._value;
            for (int i = 0; i < len_; i++)
            {
                buffer_[offset_ + (len_ - i - 1)] = (byte)(value & 0xFF);
                value >>= 8;
            }
        }

        // --
        public override string ToString()
        {
            return this.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}

using TALMEVIO.SNMP.Exceptions;
using System;
using System.Globalization;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the BER COUNTER64 type.
    /// </summary>
    public class Counter64 : IBERValue
    {
        #region Member Variables

        /// <summary>
        /// Data tag specifying COUNTER64.
        /// </summary>
        public const int TAG_COUNTER64 = 0x06;

        /// <summary>
        /// Actual value.
        /// </summary>
        public ulong _value;

        #endregion

        // --

        #region Public Properties

        /// <summary>
        /// The value of this counter.
        /// </summary>
        public ulong Value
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

        #endregion

        // --

        #region Constructor

        /// <summary>
        /// Creates a new instance of Counter64 for the value of zero.
        /// </summary>
        public Counter64()
        {
            this._value = 0;
        }

        // --

        /// <summary>
        /// Creates a new instance of Counter64 for the given value.
        /// </summary>
        /// <param name="value_">The counter value.</param>
        public Counter64(ulong value_)
        {
            this._value = value_;
        }

        #endregion

        // --

        #region Implementation of IBERValue

        /// <summary>
        /// Gets the tag of this value.
        /// </summary>
        /// <returns>Counter64Tag</returns>
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.Counter64Tag;
        }

        // --

        private static void CheckLength(int len_)
        {
            // Zero-length content is accepted and reads as 0.
            if (len_ < 0 || len_ > 8)
            {
                throw new BERException("COUNTER64 length must be between 0 and 8, but received {0}", len_);
            }
        }

        // --

        /// <summary>
        /// Gets the length of the value to be encoded.
        /// </summary>
        /// 
        /// <returns>Number of bytes used to represent the value.</returns>
        public int GetContentLength()
        {
            // Unsigned, so no sign byte is added. For example, 0x80 takes one byte, and 0 still
            // takes one.
            return BERUtils.GetOctetsNotPrecededByValue(this._value, 0);
        }

        // --

        /// <summary>
        /// Reads the encoded content from the given buffer and sets the value of this instance.
        /// </summary>
        /// <param name="buffer_">Buffer containing encoded value.</param>
        /// <param name="offset_">Start of encoded value.</param>
        /// <param name="len_">Number of bytes available.</param>
        /// <exception cref="BERException">When the reported length is less
        /// than 0, or greater than 8.</exception>
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            this._value = 0;
            if (len_ == 0)
            {
                return;
            }

            int offset = offset_;

            for (int i = 0; i < len_; i++)
            {
                this._value <<= 8;
                // Bytes are read big-endian with no sign handling.
                this._value |= buffer_[offset++];
            }
        }

        // --

        /// <summary>
        /// Writes the encoded value of this instance.
        /// </summary>
        /// <param name="buffer_">Buffer.</param>
        /// <param name="offset_">Where to write encoded value.</param>
        /// <param name="len_">Expected number of bytes available.</param>
        /// <exception cref="BERException">When the reported length is less
        /// than 0, or greater than 8.</exception>
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            CheckLength(len_);

            ulong value = this._value;

            for (int i = 0; i < len_; i++)
            {
                // Writes big-endian from the end; if len_ is smaller than the value needs, the
                // high bytes are lost.
                buffer_[offset_ + (len_ - i - 1)] = (byte)(value & 0xFF);
                value >>= 8;
            }
        }

        #endregion

        // --

        #region Public Methods

        public override string ToString()
        {
            return this.Value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        // --
    }
}

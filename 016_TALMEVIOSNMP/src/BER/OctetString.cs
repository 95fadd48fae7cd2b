using System;
using System.Text;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
#nullable disable
    /// <summary>
    /// Implements the BER OCTET STRING type. Text is carried as UTF-8 octets.
    /// </summary>
    public class OctetString : IBERValue
    {
        private byte[] _bytes;

        /// <summary>
        /// The raw octets; null is stored as an empty string.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return this._bytes;
            }
            set
            {
                this._bytes = value ?? Array.Empty<byte>();
            }
        }

        // --
        public OctetString()
        {
            this._bytes = Array.Empty<byte>();
        }

        // --
        public OctetString(string value_)
        {
            this._bytes = (value_ == null) ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(value_);
        }

        // --
        public OctetString(byte[] bytes_)
        {
            this.Bytes = bytes_;
        }

        // --
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.OctetStringTag;
        }

        // --
        public int GetContentLength()
        {
            return this._bytes.Length;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            if (len_ < 0)
            {
                throw new BERException("OCTET STRING length must not be negative, but received {0}", len_);
            }

            this._bytes = new byte[len_];
            Array.Copy(buffer_, offset_, this._bytes, 0, len_);
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            Array.Copy(this._bytes, 0, buffer_, offset_, Math.Min(len_, this._bytes.Length));
        }

        // --

        /// <summary>
        /// Returns the octets as UTF-8 text.
        /// </summary>
        public override string ToString()
        {
            return Encoding.UTF8.GetString(this._bytes);
        }
    }
}

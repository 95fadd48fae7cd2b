using System;
using System.Collections.Generic;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
#nullable disable
    /// <summary>
    /// Implements the BER SEQUENCE type: a constructed value whose content is its entries, each
    /// a complete tag-length-value, in order. Subclasses give the entries meaning in CheckValues
    /// after decoding and refresh them in PrepareValues before encoding.
    /// </summary>
    public class Sequence : IBERValue
    {
        /// <summary>
        /// The entries, in encoding order.
        /// </summary>
        public List<IBERValue> Values { get; private set; } = new List<IBERValue>();

        /// <summary>
        /// The buffer this sequence was last decoded from, with the position and length of its
        /// content; null when it was built locally. Kept so that a received message can be
        /// checked against the exact octets the sender signed.
        /// </summary>
        internal byte[] ReadBuffer { get; private set; }
        internal int ReadOffset { get; private set; }
        internal int ReadLength { get; private set; }

        // --
        public Sequence()
        {

        }

        // --

        /// <summary>
        /// Decodes a whole sequence (tag, length and content) held in octets_.
        /// </summary>
        public Sequence(OctetString octets_)
        {
            BERCodec.Read(this, octets_.Bytes);
        }

        // --
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.SequenceTag;
        }

        // --

        /// <summary>
        /// Runs after ReadContent has decoded the entries; subclasses check and bind them here.
        /// </summary>
        protected virtual void CheckValues()
        {

        }

        // --

        /// <summary>
        /// Runs before the content length is computed and before the content is written.
        /// </summary>
        protected virtual void PrepareValues()
        {

        }

        // --

        /// <summary>
        /// Returns the entry at index_ as T, or throws PDUFormatException naming fieldName_.
        /// </summary>
        public T CastValue<T>(int index_, string fieldName_) where T : class, IBERValue
        {
            if (index_ < 0 || index_ >= this.Values.Count)
            {
                throw new PDUFormatException("Missing value for {0}", fieldName_);
            }

            T value = this.Values[index_] as T;
            if (value == null)
            {
                throw new PDUFormatException("Invalid data type for {0}: expected {1}, received {2}",
                    fieldName_, typeof(T).Name, this.Values[index_]?.GetType().Name ?? "null");
            }
            return value;
        }

        // --

        /// <summary>
        /// Encodes this sequence, tag and length included, as an octet string.
        /// </summary>
        public OctetString ToOctetString()
        {
            return new OctetString(this.ToByteArray());
        }

        // --
        public int GetContentLength()
        {
            this.PrepareValues();

            int len = 0;
            foreach (IBERValue value in this.Values)
            {
                len += BERCodec.GetLength(value);
            }
            return len;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            this.ReadBuffer = buffer_;
            this.ReadOffset = offset_;
            this.ReadLength = len_;

            this.Values.Clear();

            int offset = offset_;
            int end = offset_ + len_;
            while (offset < end)
            {
                this.Values.Add(BERCodec.Read(buffer_, ref offset));
            }

            // an entry running past the end of the sequence means the lengths disagree
            if (offset != end)
            {
                throw new BERException("Sequence entries run to index {0}, past the end of the sequence at {1}", offset, end);
            }

            this.CheckValues();
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            this.PrepareValues();

            int offset = offset_;
            foreach (IBERValue value in this.Values)
            {
                offset = BERCodec.WriteValue(value, buffer_, offset);
            }
        }

        // --
        public override string ToString()
        {
            return "{" + string.Join(", ", this.Values) + "}";
        }
    }
}

using System;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Utility for reading and writing BER encoded data.
    /// </summary>
    public static class BERCodec
    {
        public const byte INDEFINITE_LENGTH_INDICATOR = 0x80;
        public const int INDEFINITE_LENGTH_VALUE = -1;


        /// <summary>
        /// Gets the length in bytes of the given <paramref name="value_"/>.
        /// </summary>
        /// 
        /// <param name="value_">The ASN.1 BER value.</param>
        /// 
        /// <returns>The length of the encoded ASN.1 BER value, in bytes.</returns>
        public static int GetLength(IBERValue value_)
        {
            // The total is tag bytes plus length bytes plus content. For example, a 200-byte
            // content with a short tag gives 1 + 2 + 200 = 203.
            int len = 1; // contains at least the first byte
            BERIdentifierTag tag = value_.GetTag();
            if (tag.HasExtendedTag())
            {
                // An extended tag adds one byte per 7 bits of tag number after the first
                // identifier byte.
                len += BERUtils.GetVLQLength((uint)tag.TagNumber); // extended tag length
            }

            // get content length
            int contLen = value_.GetContentLength();
            // For the indefinite case contLen is -1, so adding it here and one indicator byte
            // below cancel out and count no content.
            len += contLen;

            // length indicator
            if (contLen == INDEFINITE_LENGTH_VALUE)
            {
                len++; // indefinite length indicator (ie 0x80)
            }
            else if (contLen < 0x80)
            {
                len++;
            }
            else if (contLen < 0x100)
            {
                len += 2;
            }
            else if (contLen <= 0xFFFF)
            {
                len += 3;
            }
            else
            {
                // Lengths above 0xFFFF always take 0x84 plus four bytes, to match WriteLength.
                len += 5;
            }

            return len;
        }

        // --
        public static int WriteIdentifierTag(BERIdentifierTag tag_, byte[] buffer_, int startOffset_)
        {
            int offset = startOffset_;
            // Each branch checks the last index it will write before writing anything, so a short
            // buffer throws without partial output.
            ThrowIfOutOfBounds(buffer_, offset);
            buffer_[offset++] = tag_.GetFirstByte();
            if (tag_.HasExtendedTag())
            {
                offset = tag_.WriteExtendedTagNumber(buffer_, offset);
            }
            return offset;
        }

        // --
        public static int WriteLength(int len_, byte[] buffer_, int startOffset_)
        {
            int offset = startOffset_;
            ThrowIfOutOfBounds(buffer_, offset);

            if (len_ < 0x80) // i.e. len_ fits in 1 byte, so we don't use the extended method.
            {
                buffer_[offset++] = (byte)len_;
            }
            else if (len_ < 0x100)
            {
                ThrowIfOutOfBounds(buffer_, offset + 2);
                // 0x81 means one length byte follows; 0x82 and 0x84 mean two and four.
                buffer_[offset++] = 0x81;
                buffer_[offset++] = (byte)len_;
            }
            else if (len_ <= 0xFFFF)
            {
                ThrowIfOutOfBounds(buffer_, offset + 3);
                buffer_[offset++] = 0x82;
                buffer_[offset++] = (byte)((0xFF00 & len_) >> 8);
                buffer_[offset++] = (byte)(0xFF & len_);
            }
            else
            {
                ThrowIfOutOfBounds(buffer_, offset + 5);
                buffer_[offset++] = 0x84;
                // The top byte is masked with 0x7F, which is harmless for any non-negative int
                // length.
                buffer_[offset++] = (byte)((0x7F000000 & len_) >> 24);
                buffer_[offset++] = (byte)((0xFF0000 & len_) >> 16);
                buffer_[offset++] = (byte)((0xFF00 & len_) >> 8);
                buffer_[offset++] = (byte)(0xFF & len_);
            }

            return offset;
        }

        // --
        public static int WriteIdentifierTagAndLength(BERIdentifierTag tag_, int len_, byte[] buffer_, int startOffset_)
        {
            int offset = WriteIdentifierTag(tag_, buffer_, startOffset_);
            return WriteLength(len_, buffer_, offset);
        }

        // --
        public static int WriteValue(IBERValue value_, byte[] buffer_, int startOffset_)
        {
            int len = value_.GetContentLength();
            int offset = WriteIdentifierTagAndLength(value_.GetTag(), len, buffer_, startOffset_);
            // len may be 0, and then this checks the index just before offset, which has already
            // been written.
            ThrowIfOutOfBounds(buffer_, offset + len - 1);
            value_.WriteContent(buffer_, offset, len);
            return offset + len;
        }

        // --
        private static void ThrowIfOutOfBounds(byte[] buffer_, int offset_)
        {
            if (offset_ >= buffer_.Length)
            {
                throw new BERException("Attempted to access index {0} in buffer of length {1}", offset_, buffer_.Length);
            }
        }

        // --
        private static void ThrowIfContentOutOfBounds(byte[] buffer_, int offset_, int len_)
        {
            // Written so it cannot overflow: it compares len_ with the remaining space instead of
            // adding offset_ and len_.
            if (len_ < 0 || offset_ < 0 || offset_ > buffer_.Length || len_ > buffer_.Length - offset_)
            {
                throw new BERException("Content of length {0} at index {1} does not fit in buffer of length {2}", len_, offset_, buffer_.Length);
            }
        }

        /// <summary>
        /// Reads and decodes an ASN.1 BER value from the given byte array.
        /// This method starts reading at the first byte (index = 0) and does
        /// not keep track of the byte offset.
        /// </summary>
        /// 
        /// <param name="buffer_">The data to decode.</param>
        /// 
        /// <returns>The decoded ASN.1 BER value.</returns>
        public static IBERValue Read(byte[] buffer_)
        {
            int offset = 0;
            return Read(buffer_, ref offset);
        }

        // --
        public static IBERValue Read(byte[] buffer_, ref int offset_)
        {
            // read tag
            BERIdentifierTag tag = ReadTag(buffer_, ref offset_);

            // read length
            int len = ReadLength(buffer_, ref offset_);

            // get object to read content into, and read
            ThrowIfContentOutOfBounds(buffer_, offset_, len);
            // An unknown tag still decodes, as an OctetString, so callers may get a different type
            // than the tag suggests.
            IBERValue val = BERValueFactory.Instance.GetDataType(tag);
            val.ReadContent(buffer_, offset_, len);
            offset_ += len;

            return val;
        }
        
        // --
        public static void Read(IBERValue existing_, byte[] buffer_)
        {
            int offset = 0;
            Read(existing_, buffer_, ref offset);
        }

        // --
        public static void Read(IBERValue existing_, byte[] buffer_, ref int offset_)
        {
            // read tag
            BERIdentifierTag tag = ReadTag(buffer_, ref offset_);

            // check tag
            if (!tag.Equals(existing_.GetTag()))
            {
                throw new BERException("Tag read does not match tag of existing value");
            }

            // read length
            int len = ReadLength(buffer_, ref offset_);

            // read content
            ThrowIfContentOutOfBounds(buffer_, offset_, len);
            // As in the other Read overload, offset_ is moved past the content.
            existing_.ReadContent(buffer_, offset_, len);
            offset_ += len;
        }

        // --
        /// <summary>
        /// Reads an identifier tag from the current position of the provided data.
        /// </summary>
        /// 
        /// <param name="buffer_">The data to read.</param>
        /// 
        /// <returns>The ASN.1 BER tag.</returns>
        public static BERIdentifierTag ReadTag(byte[] buffer_)
        {
            int offset = 0;
            return ReadTag(buffer_, ref offset);
        }

        // --
        /// <summary>
        /// Reads an identifier tag from the given data.
        /// </summary>
        /// 
        /// <param name="buffer_">The data to read.</param>
        /// <param name="offset_">Index into data to start reading from, is updated to 1 after last byte read.</param>
        /// 
        /// <returns>The ASN.1 BER tag.</returns>
        public static BERIdentifierTag ReadTag(byte[] buffer_, ref int offset_)
        {
            // Only the first byte is checked here; ReadExtended checks each further byte itself.
            ThrowIfOutOfBounds(buffer_, offset_);

            // read first byte
            BERIdentifierTag tag = new BERIdentifierTag(buffer_[offset_++]);

            // read extended tag number
            if (tag.HasIncompleteExtendedTag())
            {
                // The first byte is passed again because offset_ has already moved past it.
                tag = BERIdentifierTag.ReadExtended(buffer_[offset_ - 1], buffer_, ref offset_);
            }

            return tag;
        }

        // --
        /// <summary>
        /// Reads a length from the given data.
        /// </summary>
        /// 
        /// <param name="buffer_">The data to read.</param>
        /// <param name="offset_">Index into data to start reading from, is updated to 1 after last byte read.</param>
        /// 
        /// <returns>A length value.</returns>
        public static int ReadLength(byte[] buffer_, ref int offset_)
        {
            ThrowIfOutOfBounds(buffer_, offset_);

            byte b = buffer_[offset_++];

            if (b == INDEFINITE_LENGTH_INDICATOR)
            {
                return INDEFINITE_LENGTH_VALUE;
            }

            if ((b & 0x80) == 0x00) // no bit 8 indicates length fits in a byte
            {
                return (int)b;
            }

            // else count tells us how many bytes following this one are the length
            // mask off bit 8 to get the count
            int count = (int)(b & 0x7F);

            // A count of 0 (the 0x80 byte) is handled above as indefinite, so only counts 1 to 4
            // reach the loop.
            if (count > 4)
            {
                throw new BERException("Length field of {0} bytes is not supported", count);
            }

            int len = 0;

            ThrowIfOutOfBounds(buffer_, offset_ + count - 1);
            for (int i = 0; i < count; i++)
            {
                len <<= 8;
                len |= (int)(buffer_[offset_++]);
            }

            // A 4-byte length with the top bit set wraps to a negative int, which is rejected
            // here.
            if (len < 0)
            {
                throw new BERException("Length value {0} is out of range", len);
            }

            return len;
        }

    // --
    }
}

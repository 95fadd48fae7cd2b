using System;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Defines ASN.1 BER identifier tags.
    /// </summary>
    public class BERIdentifierTag
    {
        /// <summary>
        /// Universal context.
        /// </summary>
        public const byte UniversalContext = 0x00;
        /// <summary>
        /// Application context.
        /// </summary>
        public const byte ApplicationContext = 0x40;
        /// <summary>
        /// Context specific.
        /// </summary>
        public const byte ContextSpecific = 0x80;
        /// <summary>
        /// Private context.
        /// </summary>
        public const byte PrivateContext = 0xC0;
        /// <summary>
        /// Primitive encoding.
        /// </summary>
        public const byte PrimitiveEncoding = 0x00;
        /// <summary>
        /// Constructed encoding.
        /// </summary>
        public const byte ConstructedEncoding = 0x20;
        /// <summary>
        /// tag number value indicating the next int is an extended tag.
        /// </summary>
        public const byte ExtensionIndicator = 0x1F;

        /// <summary>
        /// The defaults describe a universal primitive tag number 4, the same as OctetStringTag.
        /// </summary>
        public byte TagContext { get; private set; } = UniversalContext;
        public byte ContentEncoding { get; private set; } = PrimitiveEncoding;
        public int TagNumber { get; private set; } = 4;

        // used when reading from data
        public bool _possiblyIncomplete = true;

        // -

        public static readonly BERIdentifierTag EndOfContentTag = UniversalPrimitive(0);
        public static readonly BERIdentifierTag BooleanTag = UniversalPrimitive(1);
        public static readonly BERIdentifierTag Integer32Tag = UniversalPrimitive(2);
        public static readonly BERIdentifierTag OctetStringTag = UniversalPrimitive(4);
        public static readonly BERIdentifierTag NullTag = UniversalPrimitive(5);
        public static readonly BERIdentifierTag OIDTag = UniversalPrimitive(6);
        public static readonly BERIdentifierTag SequenceTag = UniversalConstructed(16);
        public static readonly BERIdentifierTag IpAddressTag = ApplicationPrimitive(0);
        public static readonly BERIdentifierTag Counter32Tag = ApplicationPrimitive(1);
        /// <summary>
        /// Unsigned32 and Gauge32 share the same tag, so the two cannot be told apart when
        /// decoding.
        /// </summary>
        public static readonly BERIdentifierTag Unsigned32Tag = ApplicationPrimitive(2);
        public static readonly BERIdentifierTag Gauge32Tag = ApplicationPrimitive(2);
        public static readonly BERIdentifierTag TimeTicksTag = ApplicationPrimitive(3);
        public static readonly BERIdentifierTag OpaqueTag = ApplicationPrimitive(4);
        public static readonly BERIdentifierTag Counter64Tag = ApplicationPrimitive(6);
        public static readonly BERIdentifierTag EnumeratedTag = ApplicationPrimitive(10);
        public static readonly BERIdentifierTag NoSuchObjectTag = ContextSpecificPrimitive(0);
        public static readonly BERIdentifierTag NoSuchInstanceTag = ContextSpecificPrimitive(1);
        public static readonly BERIdentifierTag EndOfMibTag = ContextSpecificPrimitive(2);
        public static readonly BERIdentifierTag GetRequestTag = ContextSpecificConstructed(0);
        public static readonly BERIdentifierTag GetNextRequestTag = ContextSpecificConstructed(1);
        public static readonly BERIdentifierTag ResponseTag = ContextSpecificConstructed(2);
        public static readonly BERIdentifierTag GetBulkRequestTag = ContextSpecificConstructed(5);
        public static readonly BERIdentifierTag ReportTag = ContextSpecificConstructed(8);

        // -
        public BERIdentifierTag() 
        {
            this._possiblyIncomplete = false;
        }

        // --
        public BERIdentifierTag(byte context_, byte encoding_, int tag_)
        {
            this.TagContext = context_;
            this.ContentEncoding = encoding_;
            this.TagNumber = tag_;
            this._possiblyIncomplete = false;
        }

        // --
        public static BERIdentifierTag UniversalPrimitive(int tagNum_)
        {
            return new BERIdentifierTag(UniversalContext, PrimitiveEncoding, tagNum_);
        }

        public static BERIdentifierTag UniversalConstructed(int tagNum_)
        {
            return new BERIdentifierTag(UniversalContext, ConstructedEncoding, tagNum_);
        }

        public static BERIdentifierTag ApplicationPrimitive(int tagNum_)
        {
            return new BERIdentifierTag(ApplicationContext, PrimitiveEncoding, tagNum_);
        }

        public static BERIdentifierTag ContextSpecificPrimitive(int tagNum_)
        {
            return new BERIdentifierTag(ContextSpecific, PrimitiveEncoding, tagNum_);
        }

        public static BERIdentifierTag ContextSpecificConstructed(int tagNum_)
        {
            return new BERIdentifierTag(ContextSpecific, ConstructedEncoding, tagNum_);
        }

        // --

        public BERIdentifierTag(byte b_)
        {
            // Bits 7 and 8 hold the class, bit 6 says primitive or constructed, and bits 1 to 5
            // hold the tag number or 0x1F.
            this.TagContext = (byte)(b_ & PrivateContext); // mask off bits 7 and 8
            this.ContentEncoding = (byte)(b_ & ConstructedEncoding); // mask off all but 6th bit
            this.TagNumber = (int)(b_ & 0x1F); // mask off all but bits 1-5
            // A tag number of 0x1F here may mean that more tag bytes follow; ReadExtended clears
            // this flag.
            this._possiblyIncomplete = true; // assume incomplete because we don't check for extended tag number here
        }

        // --

        /// <summary>
        /// Gets the data of this identifier tag to encode in the first byte.
        /// </summary>
        public byte GetFirstByte()
        {
            byte b = (byte)(this.TagContext | this.ContentEncoding);

            // if tagnumber is bigger than max expressable in 5 bits, then we need to use the extended number approach
            if (this.TagNumber < ExtensionIndicator)
            {
                b |= (byte)this.TagNumber; // will result in exactly that value in bits 0-4
            }
            else
            {
                b |= ExtensionIndicator; // indicates the first byte shows only the lower 5 bits, and following bytes indicate the actual larger tag number
            }

            return b;
        }

        // --
        public bool HasIncompleteExtendedTag()
        {
            // Extended tags are followed for every class.
            return this._possiblyIncomplete && this.TagNumber == 0x1F;
        }

        // --
        public bool HasExtendedTag()
        {
            // A tag number of 0x1F or more cannot fit in the first byte, so it is extended.
            return this.TagNumber >= ExtensionIndicator;
        }

        // --
        public static BERIdentifierTag ReadExtended(byte firstByte_, byte[] buffer_, ref int offset_) // index points to second byte
        {
            BERIdentifierTag result = new BERIdentifierTag(firstByte_);
            int val = 0;

            // At most five bytes are read, enough for 35 bits; the loop stops early at the first
            // byte whose bit 8 is clear.
            for (int i = 0; i < 5; i++)
            {
                if (offset_ >= buffer_.Length)
                {
                    throw new BERException("Extended tag number goes past end of buffer");
                }

                byte b = buffer_[offset_++];
                // For example, the bytes 0x81 0x00 give (1 << 7) | 0 = 128.
                val <<= 7; // 7 because bit 8 is used as an indicator
                val |= (0x7F & b); // mask bit 8
                
                
                if ((b & 0x80) != 0x80)
                {
                    break; // bit 8 low means we have our number
                }
            }

            result.TagNumber = val;
            result._possiblyIncomplete = false;
            
            return result;
        }

        // --
        public int WriteExtendedTagNumber(byte[] buffer_, int offset_)
        {
            int offset = offset_;
            int val = this.TagNumber;

            byte[] bytes = new byte[5];
            // Each group holds 7 bits, with bit 8 set on every byte but the last; the top group
            // takes the highest 4 bits of the int.
            bytes[0] = (byte)(((val >> 28) & 0x1F) | 0x80);
            bytes[1] = (byte)(((val >> 21) & 0x7F) | 0x80);
            bytes[2] = (byte)(((val >> 14) & 0x7F) | 0x80);
            bytes[3] = (byte)(((val >> 7) & 0x7F) | 0x80);
            bytes[4] = (byte)((val) & 0x7F);
            bool bLeading = false;

            for (int i = 0; i < bytes.Length; i++)
            {
                if (offset >= buffer_.Length)
                {
                    throw new BERException("Extended tag number goes beyond end of buffer");
                }
                // Leading groups whose 7 value bits are all zero are skipped, so only the needed
                // bytes are written.
                bLeading = bLeading || (bytes[i] & 0x7F) != 0;
                if (bLeading)
                {
                    buffer_[offset++] = bytes[i];
                }
            }

            // Reached only when every group was zero, so the number 0 is still written as one
            // byte.
            if (!bLeading)
            {
                if (offset >= buffer_.Length)
                {
                    throw new BERException("Extended tag number goes beyond end of buffer");
                }
                buffer_[offset++] = 0;
            }

            return offset;
        }

        // --
        public override int GetHashCode()
        {
            // Extended tags add the tag number to the hash so different large numbers do not
            // collide.
            if (this.HasExtendedTag())
            {
                return (this.GetFirstByte() << 24) | this.TagNumber;
            }

            return this.GetFirstByte();
        }

        // --
        public override bool Equals(Object obj)
        {
            BERIdentifierTag tag = obj as BERIdentifierTag;
            if (tag == null) return false;

            return tag.TagContext == this.TagContext
                    && tag.ContentEncoding == this.ContentEncoding
                    && tag.TagNumber == this.TagNumber;
        }

    }
}

/*
 * Stores a byte-array attribute value, never holding null, and accepts only byte arrays when a new
 * value is set.
 */
using System;

namespace TALMEVIO.IPP.Attributes
{
    public class OctetAttribute : BaseAttribute
    {
        private byte[] _value;

        public byte[] Value => _value;

        protected OctetAttribute(AttributeMetadata meta, byte[] value)
            : base(meta)
        {
            // A null array, as passed by Prototype, is stored as an empty one. Any other array is
            // kept by reference.
            _value = value ?? Array.Empty<byte>();
        }

        public override object GetEncodeValue() => _value;

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            if (value is byte[] b)
                return new OctetAttribute(Metadata, b);

            return null;
        }

        /// <summary>
        /// Hex pairs joined with hyphens: bytes 0x0A and 0xFF print as "0A-FF".
        /// </summary>
        public override string ToString() => BitConverter.ToString(Value);

        public static OctetAttribute Prototype(string attr, ValueTag tag = ValueTag.OctetString) =>
            new OctetAttribute(new AttributeMetadata(attr, tag), null!);
    }
}

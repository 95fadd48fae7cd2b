namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Attribute that carries no value, only an out-of-band tag such as no-value; the value part
    /// on the wire is empty.
    /// </summary>
    public class OutOfBandAttribute : BaseAttribute
    {
        protected OutOfBandAttribute(AttributeMetadata meta, OutOfBandValue oob)
            : base(meta, oob)
        {
        }

        public override object? GetEncodeValue() => OutOfBandValue;

        public override IAttribute? CloneWithValue(object value)
            => value is OutOfBandValue oob ? new OutOfBandAttribute(Metadata, oob) : null;

        public override string ToString() => OutOfBandValue!.ToString();

        /// <summary>
        /// The attribute is known but has no value (tag 0x13).
        /// </summary>
        public static OutOfBandAttribute NoValue(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.NoValue), new OutOfBandValue(OutOfBandValueType.NoValue));
    }
}

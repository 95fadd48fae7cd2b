namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Common base of the typed attributes: holds the metadata and, for out-of-band attributes,
    /// the out-of-band value.
    /// </summary>
    public abstract class BaseAttribute : IAttribute
    {
        protected BaseAttribute(AttributeMetadata meta)
            : this(meta, null)
        {
        }

        protected BaseAttribute(AttributeMetadata meta, OutOfBandValue? oob)
        {
            Metadata = meta;
            OutOfBandValue = oob;
        }

        public AttributeMetadata Metadata { get; }

        public OutOfBandValue? OutOfBandValue { get; }

        public abstract object? GetEncodeValue();

        public abstract IAttribute? CloneWithValue(object value);
    }
}

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Boolean sent as text under a text tag: true is written as "Y", false as "N".
    /// </summary>
    public class VpsxBooleanAttribute : BaseAttribute
    {
        public bool Value { get; }

        protected VpsxBooleanAttribute(AttributeMetadata meta, bool value)
            : base(meta)
        {
            Value = value;
        }

        public override object GetEncodeValue() => Value ? "Y" : "N";

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;
            if (value is bool b)
                return new VpsxBooleanAttribute(Metadata, b);
            // Only "Y" (in any case) reads as true; any other text is false.
            return new VpsxBooleanAttribute(Metadata, string.Equals(value.ToString(), "Y", System.StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString() => Value ? "Y" : "N";

        public static VpsxBooleanAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.TextNoLang), false);
    }
}

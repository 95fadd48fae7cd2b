namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Attribute holding one boolean, encoded as a single byte (1 true, 0 false).
    /// </summary>
    public class BooleanAttribute : BaseAttribute
    {
        public bool Value { get; }

        protected BooleanAttribute(AttributeMetadata meta, bool value)
            : base(meta)
        {
            Value = value;
        }

        public override object GetEncodeValue() => Value;

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;
            if (value is bool b)
                return new BooleanAttribute(Metadata, b);
            // Text such as "true" parses; anything else gives null.
            if (bool.TryParse(value.ToString(), out b))
                return new BooleanAttribute(Metadata, b);
            return null;
        }

        public override string ToString() => Value ? "true" : "false";

        public static BooleanAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.Boolean), false);
    }
}

/*
 * Carries an integer that is sent and printed as invariant-culture text, under a text value tag.
 */
namespace TALMEVIO.IPP.Attributes
{
    public class VpsxIntegerAttribute : BaseAttribute
    {
        public int Value { get; }

        protected VpsxIntegerAttribute(AttributeMetadata meta, int value)
            : base(meta)
        {
            Value = value;
        }

        /// <summary>
        /// Encodes as a string, not an int. For example, 42 goes out as "42", and GetInt reads it
        /// back by parsing.
        /// </summary>
        public override object GetEncodeValue() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            // Parsing uses the current culture on the value's text. Text that is not an integer
            // returns null, so SetValue removes the attribute.
            if (int.TryParse(value.ToString(), out int rv))
                return new VpsxIntegerAttribute(Metadata, rv);
            return null;
        }

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static VpsxIntegerAttribute Prototype(string attr)
            => new(new AttributeMetadata(attr, ValueTag.TextNoLang), 0);
    }
}

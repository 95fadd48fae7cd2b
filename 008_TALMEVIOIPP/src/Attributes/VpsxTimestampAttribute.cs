/*
 * Carries an optional timestamp that is sent as text in the sortable "s" format, without an
 * offset. A missing value encodes as null.
 */
using System;

namespace TALMEVIO.IPP.Attributes
{
    public class VpsxTimestampAttribute : BaseAttribute
    {
        public DateTimeOffset? Value { get; private set; }

        protected VpsxTimestampAttribute(AttributeMetadata meta, DateTimeOffset? value)
            : base(meta)
        {
            Value = value;
        }

        public override object? GetEncodeValue()
        {
            // The "s" format writes date and time to the second with no offset, so the offset is
            // lost on encoding.
            if (Value.HasValue)
                return Value.Value.ToString("s");
            return null;
        }

        public override IAttribute? CloneWithValue(object value_)
        {
            if (value_ is null)
                return null;

            if (DateTimeOffset.TryParse(value_.ToString(), out var value))
                return new VpsxTimestampAttribute(Metadata, value);
            // Unparsable text still yields an attribute, with a null Value. SetValue therefore
            // keeps it present, and it encodes as null. Parsing uses the current culture.
            return new VpsxTimestampAttribute(Metadata, null);
        }

        public override string ToString()
        {
            if (Value is null)
                return "";
            return Value.Value.ToString("s");
        }

        public static VpsxTimestampAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.TextNoLang), null);
    }
}

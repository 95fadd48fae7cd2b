/*
 * Carries an optional timestamp sent as text in the sortable "s" format, followed by the offset
 * with its colon removed. ToString produces the same text.
 */
using System;

namespace TALMEVIO.IPP.Attributes
{
    public class VpsxTimestampWithOffsetAttribute : BaseAttribute
    {
        public DateTimeOffset? Value { get; private set; }

        protected VpsxTimestampWithOffsetAttribute(AttributeMetadata meta, DateTimeOffset? value)
            : base(meta)
        {
            Value = value;
        }

        public override object? GetEncodeValue()
        {
            if (Value is null)
                return null;
            // "zzz" gives an offset such as "+05:30", and removing the colon makes it "+0530",
            // which is appended straight after the seconds.
            return $"{Value.Value.ToString("s")}{Value.Value.ToString("zzz", System.Globalization.CultureInfo.InvariantCulture).Replace(":", string.Empty)}";
        }

        public override IAttribute? CloneWithValue(object value_)
        {
            if (value_ is null)
                return null;

            // Unparsable text gives an attribute with a null Value rather than null, so the
            // attribute stays in the set and encodes as null.
            if (DateTimeOffset.TryParse(value_.ToString(), out var value))
                return new VpsxTimestampWithOffsetAttribute(Metadata, value);
            return new VpsxTimestampWithOffsetAttribute(Metadata, null);
        }

        public override string ToString()
        {
            if (Value is null)
                return "";
            return $"{Value.Value.ToString("s")}{Value.Value.ToString("zzz", System.Globalization.CultureInfo.InvariantCulture).Replace(":", string.Empty)}";
        }

        public static VpsxTimestampWithOffsetAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.TextNoLang), null);
    }
}

using System;
using System.Globalization;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Attribute holding a dateTime value (RFC 2579 DateAndTime, 11 bytes on the wire).
    /// </summary>
    public class DateTimeAttribute : BaseAttribute
    {
        public DateTimeOffset Value { get; }

        protected DateTimeAttribute(AttributeMetadata meta, DateTimeOffset value)
            : base(meta)
        {
            Value = value;
        }

        public override object GetEncodeValue() => Value;

        public override IAttribute? CloneWithValue(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTimeOffset dto:
                    return new DateTimeAttribute(Metadata, dto);
                case DateTime dt:
                    return new DateTimeAttribute(Metadata, new DateTimeOffset(dt));
            }
            // Text is parsed; text that is not a date gives null.
            if (DateTimeOffset.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
                return new DateTimeAttribute(Metadata, parsed);
            return null;
        }

        public override string ToString() => Value.ToString("o", CultureInfo.InvariantCulture);

        public static DateTimeAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.DateTime), default);
    }
}

using System;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// URI attribute that keeps the raw text even when it does not parse as an absolute URI.
    /// </summary>
    public class UriAttribute : BaseAttribute
    {
        public System.Uri? Value { get; private set; }
        public string? RawString { get; private set; }

        protected UriAttribute(AttributeMetadata metadata, string? uri)
            : base(metadata)
        {
            Value = null;
            if (!string.IsNullOrEmpty(uri))
            {
                try
                {
                    // Parse failures leave Value null; RawString still holds the input.
                    Value = new System.Uri(uri);
                }
                catch (Exception)
                {
                    // Don't raise an exception
                }
            }
            RawString = uri;
        }

        public override object GetEncodeValue()
        {
            // Prefers the parsed form, falls back to the raw text, and writes "" when both are
            // null.
            return Value?.ToString() ?? RawString ?? "";
        }

        public override IAttribute? CloneWithValue(object value_)
        {
            if (value_ is null)
                return null;
            // Any object is taken through ToString, so a Uri or a string both work.
            return new UriAttribute(Metadata, value_.ToString());
        }

        public override string ToString()
        {
            return Value?.ToString() ?? RawString ?? "";
        }

        public static UriAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.Uri), null);
    }
}

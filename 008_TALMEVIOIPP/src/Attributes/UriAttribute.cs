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
            // Prefers the original text of the parsed URI, falls back to the raw text, and writes "" when both are
            // null.
            return Value?.OriginalString ?? RawString ?? "";
        }

        public override IAttribute? CloneWithValue(object value_)
        {
            if (value_ is null)
                return null;
            // A Uri is taken by its original text, any other object through ToString.
            return new UriAttribute(Metadata, value_ is System.Uri u ? u.OriginalString : value_.ToString());
        }

        public override string ToString()
        {
            return Value?.ToString() ?? RawString ?? "";
        }

        public static UriAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.Uri), null);
    }
}

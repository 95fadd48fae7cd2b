using System.Collections;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents a generic IPP attribute. The content of the value is
    /// determined by the attributeName.
    /// </summary>
    public class GenericAttribute: IAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attrName">The name of the attribute</param>
        /// <param name="value">The value of the attribute.</param>
        public GenericAttribute(string attrName, object? value)
        {
            // The tag is always NoValue whatever the value holds, so only the name identifies the
            // content.
            Metadata = new AttributeMetadata(attrName, ValueTag.NoValue);
            Value    = value;
        }

        /// <summary>
        /// Gets the metadata of the attribute.
        /// </summary>
        public AttributeMetadata Metadata { get; private set; }

        /// <summary>
        /// Gets the value of the attribute.
        /// </summary>
        public object? Value { get; }


        /// <summary>
        /// gets the value for encoding into the ipp request
        /// </summary>
        /// <returns>The value of the attribute.</returns>
        public object? GetEncodeValue()
        {
            return Value;
        }

        /// <summary>
        /// Returns a string representation of the generic attribute.
        /// </summary>
        /// <returns>The string representation of the value, or "null" if the value is null.</returns>
        public override string ToString()
        {
            if (Value == null)
            {
                return "null";
            }
            // List items are joined with commas, and a null item prints as an empty string.
            if (Value is IList list)
            {
                return string.Join(", ", list.Cast<object>().ToArray());
            }
            return Value.ToString()!;
        }

        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="GenericAttribute"/> with the updated value.</returns>
        public IAttribute CloneWithValue(object? value)
        {
            // Unlike the typed attributes, this never returns null and accepts any value
            // unchanged, including null.
            return new GenericAttribute(Metadata.Name, value);
        }

    }
}

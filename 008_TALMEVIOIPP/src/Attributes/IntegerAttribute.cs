using System;
using System.Globalization;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute with an integer value.
    /// </summary>
    public class IntegerAttribute: BaseAttribute
    {
        /// <summary>
        /// Gets the integer value of the attribute.
        /// </summary>
        public int Value { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="value">The integer value.</param>
        protected IntegerAttribute(AttributeMetadata meta, int value): base(meta, null)
        {
            Value = value;
        }

        public override object? GetEncodeValue()
        {
            return this.Value;
        }


        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="IntegerAttribute"/> with the updated value.</returns>
        public override IAttribute? CloneWithValue(object? value)
        {
            // Convert.ToInt32 turns null into 0 and rounds fractions to even, e.g. 2.5 gives 2 and
            // 3.5 gives 4. Values outside int range throw OverflowException, and a list or another
            // non-convertible value throws.
            return new IntegerAttribute(Metadata, Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns a string representation of the integer attribute.
        /// </summary>
        /// <returns>The integer value as a string.</returns>
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="IntegerAttribute"/>.
        /// </summary>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="tag">The type of value contained in the attribute.</param>
        /// <returns>A new prototype instance of <see cref="IntegerAttribute"/>.</returns>
        public static IntegerAttribute Prototype(string attrName, ValueTag tag = ValueTag.Integer)
        {
            // Holds 0 until CloneWithValue builds an instance with a real value.
            return new IntegerAttribute(new AttributeMetadata(attrName, tag), 0);
        }

    }
}

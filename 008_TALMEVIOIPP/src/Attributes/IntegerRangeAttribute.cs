using System;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute that holds an integer range.
    /// </summary>
    /// <remarks>
    /// If a CloneWithValue is given a value that is not an integer range, it returns null.
    /// </remarks>
    public class IntegerRangeAttribute : BaseAttribute
    {
        private IntegerRange _range;

        /// <summary>
        /// Gets the minimum value of the integer range.
        /// </summary>
        public int Min { get => _range.Min; }

        /// <summary>
        /// Gets the maximum value of the integer range.
        /// </summary>
        public int Max { get => _range.Max; }

        /// <summary>
        /// Gets the integer range.
        /// </summary>
        public IntegerRange Range { get => _range; }


        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerRangeAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        protected IntegerRangeAttribute(AttributeMetadata meta, int min, int max): this(meta, new IntegerRange(min, max))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerRangeAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="range">The integer range.</param>
        protected IntegerRangeAttribute(AttributeMetadata meta, IntegerRange? range) : base(meta, null)
        {
            // A null range is replaced by a default-constructed IntegerRange, so _range is never
            // null.
            _range = range ?? new IntegerRange();
        }

        /// <inheritdoc />
        public override object GetEncodeValue()
        {
            // Encodes a single range, never a list.
            return _range;
        }

        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="IntegerRangeAttribute"/> with the updated value.</returns>
        public override IAttribute? CloneWithValue(object? value)
        {
            // Only an IntegerRange is accepted. A list, an int or null gives null, so a list of
            // ranges cannot become this single-range attribute.
            IntegerRange? v = value as IntegerRange;
            if (v != null)
            {
                return new IntegerRangeAttribute(Metadata, v);
            }

            return null;
        }

        /// <summary>
        /// Returns a string representation in the format [min,max] of the integer range.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            return _range.ToString();
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="IntegerRangeAttribute"/>.
        /// </summary>
        /// <param name="attr">The name of the attribute.</param>
        /// <param name="tag">The data type of the value in the attribute.</param>
        /// <returns>A new prototype instance of <see cref="IntegerRangeAttribute"/>.</returns>
        public static IntegerRangeAttribute Prototype(string attr, ValueTag tag = ValueTag.RangeOfInteger)
        {
            // Holds the default IntegerRange until CloneWithValue supplies a real one.
            return new IntegerRangeAttribute(new AttributeMetadata(attr, tag), null);
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute with a integer range list attribute.
    /// The member function GetEncodeValue returns a list of IntegerRange's always. It
    /// will never return a single IntegerRange. If a value is set (in CloneWithValue), it
    /// is promoted to a list with only one entry.
    /// </summary>
    public class IntegerRangeListAttribute : BaseAttribute
    {
        /// <summary>
        /// Gets the read-only list of integer ranges.
        /// </summary>
        public IReadOnlyList<IntegerRange> Values { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerRangeListAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="ranges">The list of integer ranges.</param>
        protected IntegerRangeListAttribute(AttributeMetadata meta, List<IntegerRange>? ranges): base(meta, null)
        {
            // A passed list is wrapped without copying, so later changes to it show through
            // Values.
            if (ranges != null)
            {
                Values = ranges.AsReadOnly();
            }
            else
            {
                Values = new List<IntegerRange>();
            }
        }

        /// <inheritdoc />
        public override object? GetEncodeValue()
        {
            return this.Values;
        }


        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="IntegerRangeListAttribute"/> with the updated ranges.</returns>
        public override IAttribute? CloneWithValue(object? value)
        {
            // A failed conversion gives an attribute with no ranges, not null. Null, an int or any
            // other non-range value all end up here as an empty list.
            return new IntegerRangeListAttribute(Metadata, ConvertToIntRangeList(value));
        }

        /// <summary>
        /// Converts a single integer range or a list of integer ranges to a list of integer ranges.
        /// </summary>
        /// <param name="obj">The value to convert.</param>
        /// <returns>
        ///     null if obj is invalid. An empty (but valid) list is a valid input.
        /// </returns>
        protected List<IntegerRange>? ConvertToIntRangeList(object? obj)
        {
            if (obj == null)
            {
                return null;
            }

            // A single IntegerRange is promoted to a one-entry list. Any other non-list value is
            // rejected.
            if (!(obj is System.Collections.IList l))
            {
                // Not an IList. Check for valid single value
                if (obj is IntegerRange singleRange)
                {
                    return new () { singleRange };
                }
                // Everything else is invalid
                return null;
            }

            List<IntegerRange> newList = new List<IntegerRange>();
            foreach (object? v in l)
            {
                // Entries that are not an IntegerRange, including null, are dropped without error,
                // so [range, 5] keeps only the range.
                if (v is IntegerRange r)
                {
                    newList.Add(r);
                }
            }

            return newList;
        }

        /// <summary>
        /// Returns a string representation of the integer range list attribute.
        /// </summary>
        /// <returns>The string representation of the list of integer ranges.</returns>
        public override string ToString()
        {
            return string.Join(", ", Values);
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="IntegerRangeListAttribute"/>.
        /// </summary>
        /// <param name="attr">The name of the attribute.</param>
        /// <param name="tag">The data of type of the value in the attribute.</param>
        /// <returns>A new prototype instance of <see cref="IntegerRangeListAttribute"/>.</returns>
        public static IntegerRangeListAttribute Prototype(string attr, ValueTag tag = ValueTag.RangeOfInteger)
        {
            // No ranges, so the prototype encodes as an empty list.
            return new IntegerRangeListAttribute(new AttributeMetadata(attr, tag), null);
        }
    }
}

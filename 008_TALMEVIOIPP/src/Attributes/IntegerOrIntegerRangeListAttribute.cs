using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute that can hold a list of integers and/or integer ranges.
    /// </summary>
    /// <remarks>
    /// An attribute constructed with this class consists of a list of integers and/or integer ranges only.
    /// CloneWithValue creates a new attribute that holds only the given value(s).
    /// In IPP3.0 this is called a "1setOf (integer | rangeOfInteger)".
    /// </remarks>
    public class IntegerOrIntegerRangeListAttribute : BaseAttribute {
        /// <summary>
        /// Gets the read-only list of integers.
        /// </summary>
        public IReadOnlyList<int> IntegerValues { get; private set; }

        /// <summary>
        /// Gets the read-only list of integer ranges.
        /// </summary>
        public IReadOnlyList<IntegerRange> IntegerRangeValues { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerOrIntegerRangeListAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="objects">The list containing integers and/or integer ranges.</param>
        protected IntegerOrIntegerRangeListAttribute(AttributeMetadata meta, List<object>? objects) :
                base(meta, null)
        {
            List<int> ints = new List<int>();
            List<IntegerRange> ranges = new List<IntegerRange>();
            if (objects != null)
            {
                foreach (object? o in objects)
                {
                    if (o is IntegerRange range)
                    {
                        ranges.Add(range);
                    }
                    else
                    {
                        ints.Add(Convert.ToInt32(o, CultureInfo.InvariantCulture));
                    }
                }
            }

            IntegerValues      = ints;
            IntegerRangeValues = ranges;
        }

        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="IntegerOrIntegerRangeListAttribute"/> with the updated value.</returns>
        public override IAttribute? CloneWithValue(object? value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is IList l)
            {
                List<object> newList = new List<object>();
                foreach (object? v in l)
                {
                    if (v != null)
                    {
                        newList.Add(v);
                    }
                }

                return new IntegerOrIntegerRangeListAttribute(Metadata, newList);
            }

            return new IntegerOrIntegerRangeListAttribute(Metadata, new List<object>() { value });
        }

        /// <summary>
        /// Returns a string representation of the attribute containing both integer and integer ranges.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            return string.Join(", ", new[] { string.Join(", ", IntegerValues), string.Join(", ", IntegerRangeValues) });
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="IntegerOrIntegerRangeListAttribute"/>.
        /// </summary>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="tag">The type of data that is contained in the attribute.</param>
        /// <returns>A new prototype instance of <see cref="IntegerOrIntegerRangeListAttribute"/>.</returns>
        public static IntegerOrIntegerRangeListAttribute Prototype(string attrName, ValueTag tag = ValueTag.Integer)
        {
            return new IntegerOrIntegerRangeListAttribute(new AttributeMetadata(attrName, tag), null);
        }

        /// <inheritdoc />
        public override object GetEncodeValue()
        {
            return IntegerValues.Cast<object>().Concat(IntegerRangeValues).ToList();
        }

        /// <summary>
        /// Returns all integers included in the list, i.e., all integers inlcuding those in its ranges.
        /// </summary>
        /// <returns>The list.</returns>
        public List<int> GetAllValues()
        {
            HashSet<int> set = new HashSet<int>(IntegerValues);
            foreach (IntegerRange range in IntegerRangeValues)
            {
                for (long i = range.Min; i <= range.Max; ++i)
                {
                    set.Add((int)i);
                }
            }

            List<int> all = set.ToList();
            all.Sort();
            return all;
        }
    }
}

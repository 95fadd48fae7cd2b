using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute holding a list of integer values.
    /// The member function GetEncodeValue returns a list of ints always. It
    /// will never return a single int. If a value is set (in CloneWithValue), it
    /// is promoted to a list with only one entry.
    /// </summary>
    public class IntegerListAttribute: BaseAttribute
    {
        /// <summary>
        /// Gets the read-only list of integer values.
        /// </summary>
        public IReadOnlyList<int> Values { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerListAttribute"/> class.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="list">The list of integer values. Null means a empty list.</param>
        protected IntegerListAttribute(AttributeMetadata meta, List<int>? list): base(meta, null)
        {
            if (list == null)
            {
                 Values = new List<int>().AsReadOnly();
            }
            else
            {
                // AsReadOnly wraps the given list without copying, so later changes to it show
                // through Values and the encoded value.
                Values = list.AsReadOnly();
            }
        }

        public override object? GetEncodeValue()
        {
            return Values;
        }

        /// <summary>
        /// Converts a list object to a list of integers.
        /// </summary>
        /// <param name="obj">Note: an empty list is a valid value here. Returns
        /// null for all non-list input.</param>
        /// <returns>null or (possibly empty) list of numeric values</returns>
        protected List<int>? ConvertToIntList(object? obj)
        {
            // Null entries are dropped, so [1, null, 2] gives [1, 2]. Unlike CloneWithValue, a
            // single non-list value returns null here rather than a one-entry list.
            if (obj is System.Collections.IList l)
            {
                List<int> newList = new List<int>();
                foreach (object? o in l)
                {
                    if (o != null)
                    {
                        newList.Add(Convert.ToInt32(o, CultureInfo.InvariantCulture));
                    }
                }
                return newList;
            }

            return null;
        }

        /// <summary>
        /// Creates a clone of the attribute with the specified value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <returns>A new <see cref="IntegerListAttribute"/> with the updated value.</returns>
        public override IAttribute? CloneWithValue(object? value)
        {
            // Null yields no attribute, while an empty list yields an attribute with no values.
            if (value == null)
            {
                return null;
            }

            if (value is System.Collections.IList l)
            {
                List<int> newList = new List<int>();
                foreach (object? v in l)
                {
                    // Nulls are skipped here, whereas EnumListAttribute turns them into 0.
                    if (v != null)
                    {
                        newList.Add(Convert.ToInt32(v, CultureInfo.InvariantCulture));
                    }
                }
                return new IntegerListAttribute(Metadata, newList);
            }

            // Single value - treated as list by convention.
            return new IntegerListAttribute(Metadata, new List<int>() { Convert.ToInt32(value, CultureInfo.InvariantCulture) });
        }


        /// <summary>
        /// Returns a string representation of the integer list attribute.
        /// </summary>
        /// <returns>The string representation of the list values.</returns>
        public override string ToString()
        {
            return string.Join(", ", Values);
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="IntegerListAttribute"/>.
        /// </summary>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="tag">The type of data  value.</param>
        /// <returns>A new prototype instance of <see cref="IntegerListAttribute"/>.</returns>
        public static IntegerListAttribute Prototype(string attrName, ValueTag tag = ValueTag.Integer)
        {
            // Null becomes an empty list, so the prototype encodes as an empty list.
            return new IntegerListAttribute(new AttributeMetadata(attrName, tag), null);
        }

    }
}

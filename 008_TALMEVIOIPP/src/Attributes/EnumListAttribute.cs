using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute with a list of enum values.
    /// </summary>
    /// <typeparam name="E">The enum type.</typeparam>
    public class EnumListAttribute<E>: BaseAttribute where E: struct
    {
        /// <summary>
        /// Kept as passed in, not copied, and returned by GetEncodeValue. An undefined int is
        /// therefore encoded as given, while Values shows the default in its place.
        /// </summary>
        private List<int>? _intValues;
        private E _default;  // Default value to use when an invalid value is retrieved.

        /// <summary>
        /// Gets the read-only list of enum values.
        /// </summary>
        public IReadOnlyList<E> Values { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumListAttribute{E}"/> class with the specified metadata and values.
        /// </summary>
        /// <param name="meta">The attribute metadata.</param>
        /// <param name="values">The list of enum values as integers. value == null behaves as if it has an empty list.</param>
        /// <param name="defaultValue">The default value to return if the int value cannot be cast to the enum type. If a conversion fails, this default is used.</param>
        protected EnumListAttribute(AttributeMetadata meta, List<int>? values, E defaultValue) :
                base(meta, null)
        {
            List<E> l = new List<E>();

            _intValues = values ?? new List<int>();
            _default   = defaultValue;

            // Each int yields exactly one entry, so Values keeps the length and order of the int
            // list. Enum.IsDefined throws if E is not an enum with int as its underlying type. A
            // combined flags value that is not itself a named member also maps to the default.
            foreach (int v in _intValues)
            {
                if (Enum.IsDefined(typeof(E), v))
                {
                    l.Add((E)(object)v);
                }
                else
                {
                    // Keep this attribute valid by adding the default value  so that a single bad
                    // value does not make the IPP request invalid.
                    l.Add(defaultValue);
                }
            }
            Values = l.AsReadOnly();
        }

        public override object? GetEncodeValue()
        {
            return _intValues;
        }


        public override IAttribute? CloneWithValue(object? value)
        {
            // A null value yields no attribute at all, not one with an empty list.
            if (value == null)
            {
                return null;
            }

            if (value is System.Collections.IList l)
            {
                List<int> newList = new List<int>();
                // Null entries become 0 rather than being skipped, and 0 then maps to the default
                // if it is not defined. Entries that cannot be converted throw from
                // Convert.ToInt32.
                foreach (object? v in l)
                {
                    newList.Add(Convert.ToInt32(v, CultureInfo.InvariantCulture));
                }
                return new EnumListAttribute<E>(Metadata, newList, _default);
            }

            // Single entry - treated as list by convention.
            return new EnumListAttribute<E>(Metadata, new List<int>() { Convert.ToInt32(value, CultureInfo.InvariantCulture) }, _default);
        }

        /// <summary>
        /// Returns a string representation of the enum list attribute.
        /// </summary>
        /// <returns>The string representation of the list of enum values.</returns>
        public override string ToString()
        {
            // Prints names from Values, so an undefined int appears under the default's name.
            return string.Join(", ", Values);
        }


        /// <summary>
        /// Creates a prototype instance of an <see cref="EnumListAttribute{E}"/>.
        /// </summary>
        /// <typeparam name="EType">The enum type.</typeparam>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="tag">The value tag</param>
        /// <param name="defaultValue">Passed to the _default member.</param>
        /// <returns>A new prototype instance of <see cref="EnumListAttribute{EType}"/>.</returns>
        public static EnumListAttribute<EType> Prototype<EType>(string attrName, EType defaultValue, ValueTag tag = ValueTag.Enum) where EType: struct
        {
            // No values, so Values and the encode value both start empty.
            return new EnumListAttribute<EType>(new AttributeMetadata(attrName, tag), null, defaultValue);
        }
    }
}

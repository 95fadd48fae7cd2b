using System;
using System.Globalization;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Represents an IPP attribute with a single enum value.
    /// </summary>
    /// <typeparam name="E">The enum type.</typeparam>
    public class EnumAttribute<E> : BaseAttribute where E : struct
    {
        private int _intValue;
        private E _default;  // Used when the int value is not a member of E.

        /// <summary>
        /// Gets the enum value, or the default when the wire value is not a member of E.
        /// </summary>
        public E Value { get; }

        protected EnumAttribute(AttributeMetadata meta, int value, E defaultValue) :
                base(meta, null)
        {
            _intValue = value;
            _default  = defaultValue;
            Value     = Enum.IsDefined(typeof(E), value) ? (E)(object)value : defaultValue;
        }

        /// <summary>
        /// The int as received or set, so an unknown value is sent back unchanged.
        /// </summary>
        public override object? GetEncodeValue()
        {
            return _intValue;
        }

        public override IAttribute? CloneWithValue(object? value)
        {
            if (value == null)
            {
                return null;
            }

            return new EnumAttribute<E>(Metadata, Convert.ToInt32(value, CultureInfo.InvariantCulture), _default);
        }

        public override string ToString()
        {
            return Value.ToString()!;
        }

        /// <summary>
        /// Creates a prototype instance of an <see cref="EnumAttribute{E}"/>.
        /// </summary>
        public static EnumAttribute<EType> Prototype<EType>(string attrName, EType defaultValue, ValueTag tag = ValueTag.Enum) where EType : struct
        {
            return new EnumAttribute<EType>(new AttributeMetadata(attrName, tag), Convert.ToInt32(defaultValue, CultureInfo.InvariantCulture), defaultValue);
        }
    }
}

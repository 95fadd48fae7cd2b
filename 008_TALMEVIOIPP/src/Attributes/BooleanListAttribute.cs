using System.Collections.Generic;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// List of booleans (1setOf boolean); a single value is promoted to a one-item list.
    /// </summary>
    public class BooleanListAttribute : BaseAttribute
    {
        public IReadOnlyList<bool> Values { get; }

        protected BooleanListAttribute(AttributeMetadata meta, List<bool>? values)
            : base(meta)
        {
            Values = (values ?? new List<bool>()).AsReadOnly();
        }

        public override object GetEncodeValue() => Values;

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            if (value is not System.Collections.IList valueList)
                return value is bool b ? new BooleanListAttribute(Metadata, new List<bool> { b }) : null;

            var values = new List<bool>();
            foreach (var v in valueList)
            {
                if (v is bool b)
                    values.Add(b);
            }
            return new BooleanListAttribute(Metadata, values);
        }

        public override string ToString() => string.Join(", ", Values);

        public static BooleanListAttribute Prototype(string attrName, ValueTag tag = ValueTag.Boolean)
            => new(new AttributeMetadata(attrName, tag), null);
    }
}

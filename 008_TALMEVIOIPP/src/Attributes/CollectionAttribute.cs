using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Collection attribute (begCollection ... endCollection). Each value maps member names to
    /// member attributes, which keep the member value tags. One value encodes as a single
    /// collection, more as a 1setOf collection.
    /// </summary>
    public class CollectionAttribute : BaseAttribute
    {
        public IReadOnlyList<IDictionary<string, IAttribute>> Values { get; }

        protected CollectionAttribute(AttributeMetadata meta, List<IDictionary<string, IAttribute>>? values)
            : base(meta)
        {
            Values = (values ?? new List<IDictionary<string, IAttribute>>()).AsReadOnly();
        }

        public override object GetEncodeValue() => Values.Count == 1 ? Values[0] : Values;

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is IDictionary<string, IAttribute> single)
                return new CollectionAttribute(Metadata, new List<IDictionary<string, IAttribute>> { single });
            if (value is System.Collections.IList list)
                return new CollectionAttribute(Metadata, list.OfType<IDictionary<string, IAttribute>>().ToList());
            return null;
        }

        public override string ToString()
            => string.Join(", ", Values.Select(v => "{" + string.Join(" ", v.Select(kv => $"{kv.Key}={kv.Value}")) + "}"));

        public static CollectionAttribute Prototype(string attrName)
            => new(new AttributeMetadata(attrName, ValueTag.BeginCollection), null);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Values run 0, 1, 2, 3... not powers of two, so combining them with | gives a different
    /// member, not a set.
    /// </summary>
    [Flags]
    public enum AttributeSetType
    {
        Operation,
        Document,
        Job,
        Printer,
        Unsupported,
        Unknown,
    }

    public interface IAttribute
    {
        AttributeMetadata Metadata { get; }
        /// <summary>
        /// Returns a new attribute with the same metadata, or null if the value cannot be
        /// converted.
        /// </summary>
        IAttribute? CloneWithValue(object value);
        /// <summary>
        /// May return null, as the timestamp attributes do when unset.
        /// </summary>
        object? GetEncodeValue();
    }

    public interface IAttributeSet : IEnumerable<IAttribute>
    {
        AttributeSetType GetSetType();

        void Add(IAttribute attr);

        void AddRange(System.Collections.Generic.IEnumerable<IAttribute> attrs);

        void Clear();

        bool Contains(string attrName);

        int Count();

        bool TryGetValue(string attrName, out IAttribute? attr);

        bool Remove(string attrName);
        IAttribute? this[string attrName] { get; set; }

        IAttribute? GetValue(string attrName);


        DelimiterTag DelimiterTag { get; }

        /// <summary>
        /// Attributes whose names have no registered prototype, kept by name.
        /// </summary>
        Dictionary<string, IAttribute> UnknownAttributes { get; }
        Dictionary<string, OutOfBandValue> OutOfBandAttributes { get; }
        /// <summary>
        /// Gives the template used to build an attribute of the right type for a name.
        /// </summary>
        IAttribute? GetPrototype(string attrName);
        List<IAttribute> GetOrderedAttributes();
    }
}

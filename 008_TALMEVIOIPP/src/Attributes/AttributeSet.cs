/*
 * Holds the attributes of one group of a message and converts them to and from plain .NET values.
 * Each concrete set registers prototypes, one per known attribute name. SetValue clones the
 * prototype with the new value, and Add files the result both in a name dictionary and in an
 * insertion-ordered list, which drives enumeration and GetOrderedAttributes. Attributes that have
 * no prototype can sit in UnknownAttributes, which GetValue searches second. The typed getters
 * then pattern-match on the stored attribute's class and fall back to parsing its text or encode
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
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

    /// <summary>
    /// The contract every attribute fulfils. CloneWithValue builds a sibling with the same
    /// metadata, or returns null when the value is not accepted; SetValue removes the attribute in
    /// that case.
    /// </summary>
    public interface IAttribute
    {
        AttributeMetadata Metadata { get; }
        IAttribute? CloneWithValue(object value);
        object? GetEncodeValue();
    }

    /// <summary>
    /// Name-keyed view of one attribute group. GetOrderedAttributes and enumeration give insertion
    /// order, while lookups go by attribute name.
    /// </summary>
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

        Dictionary<string, IAttribute> UnknownAttributes { get; }
        Dictionary<string, OutOfBandValue> OutOfBandAttributes { get; }
        IAttribute? GetPrototype(string attrName);
        List<IAttribute> GetOrderedAttributes();
    }

    /// <summary>
    /// One attribute group: the attributes in the order they were added, looked up by name, with
    /// the prototypes that give each known name its type and value tag.
    /// </summary>
    public abstract class AttributeSet : IAttributeSet
    {
        /// <summary>
        /// Maps an attribute name to the prototype whose CloneWithValue turns a raw value into an
        /// attribute of the right class and tag.
        /// </summary>
        private readonly Dictionary<string, IAttribute> _prototypes = new Dictionary<string, IAttribute>();
        /// <summary>
        /// _attributes and _ordered hold the same instances. Add and Remove keep each entry of the
        /// dictionary present exactly once in the list, and Clear empties both.
        /// </summary>
        private readonly Dictionary<string, IAttribute> _attributes = new Dictionary<string, IAttribute>();
        private readonly List<IAttribute> _ordered = new List<IAttribute>();

        protected AttributeSet()
        {
        }

        public abstract AttributeSetType GetSetType();

        protected abstract DelimiterTag GetDelimiterTag();

        public DelimiterTag DelimiterTag => GetDelimiterTag();

        /// <summary>
        /// Read by GetValue as a fallback. These entries are not counted, enumerated or ordered,
        /// and Remove leaves them alone; only Clear empties them here.
        /// </summary>
        public Dictionary<string, IAttribute> UnknownAttributes { get; } = new Dictionary<string, IAttribute>();

        /// <summary>
        /// Nothing in this class reads these entries; only Clear touches them.
        /// </summary>
        public Dictionary<string, OutOfBandValue> OutOfBandAttributes { get; } = new Dictionary<string, OutOfBandValue>();

        public bool HasAttributes => _ordered.Count > 0;

        /// <summary>
        /// A later prototype for the same name replaces the earlier one.
        /// </summary>
        public void RegisterPrototypes(IEnumerable<IAttribute> prototypes)
        {
            // Keys on Metadata.Name, so the name inside the prototype's metadata decides which
            // attribute it serves.
            foreach (var p in prototypes)
            {
                _prototypes[p.Metadata.Name] = p;
            }
        }

        public IAttribute? GetPrototype(string attrName)
        {
            return _prototypes.TryGetValue(attrName, out var p) ? p : null;
        }

        /// <summary>
        /// Replacing an attribute keeps its place in the encoding order.
        /// </summary>
        public void Add(IAttribute attr)
        {
            // Adding A, then B, then A' (a new attribute also named A) leaves the order A', B
            // rather than B, A'.
            var name = attr.Metadata.Name;
            if (_attributes.TryGetValue(name, out var old))
            {
                // A linear search finds the old instance's slot so that the replacement takes the
                // same position.
                _ordered[_ordered.IndexOf(old)] = attr;
            }
            else
            {
                _ordered.Add(attr);
            }
            _attributes[name] = attr;
        }

        public void AddRange(IEnumerable<IAttribute> attrs)
        {
            foreach (var a in attrs)
            {
                Add(a);
            }
        }

        public void Clear()
        {
            // Prototypes survive, so SetValue keeps working after a Clear.
            _attributes.Clear();
            _ordered.Clear();
            UnknownAttributes.Clear();
            OutOfBandAttributes.Clear();
        }

        public bool Contains(string attrName) => _attributes.ContainsKey(attrName);

        /// <summary>
        /// Counts typed attributes only; entries in UnknownAttributes are not included.
        /// </summary>
        public int Count() => _ordered.Count;

        public bool TryGetValue(string attrName, out IAttribute? attr)
        {
            // Goes through GetValue, so this returns true for a name held only in
            // UnknownAttributes even when Contains is false.
            attr = GetValue(attrName);
            return attr != null;
        }

        public bool Remove(string attrName)
        {
            // Only typed attributes can be removed. A name that also sits in UnknownAttributes
            // stays readable through GetValue.
            if (!_attributes.Remove(attrName, out var old))
            {
                return false;
            }
            _ordered.Remove(old);
            return true;
        }

        public IAttribute? this[string attrName]
        {
            get => GetValue(attrName);
            set
            {
                // Setting null removes the entry. Any other value is stored under its own
                // Metadata.Name, which need not equal the index used: set["a"] with an attribute
                // named "b" stores it as "b".
                if (value == null)
                {
                    Remove(attrName);
                }
                else
                {
                    Add(value);
                }
            }
        }

        /// <summary>
        /// Looks in the typed attributes first, then in the attributes decoded without a prototype.
        /// </summary>
        public IAttribute? GetValue(string attrName)
        {
            if (_attributes.TryGetValue(attrName, out var attr) || UnknownAttributes.TryGetValue(attrName, out attr))
            {
                return attr;
            }
            return null;
        }

        /// <summary>
        /// Returns a new list, so the caller may extend it.
        /// </summary>
        public List<IAttribute> GetOrderedAttributes() => new List<IAttribute>(_ordered);

        public IEnumerator<IAttribute> GetEnumerator() => _ordered.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Stores the value through the name's prototype. Null, or a value the prototype cannot
        /// take, removes the attribute; a name without a prototype is kept as a generic attribute.
        /// </summary>
        public void SetValue(string attrName, object? value)
        {
            if (value == null)
            {
                Remove(attrName);
                return;
            }

            // With a prototype, the value's class must suit it. For example, OctetAttribute
            // accepts only byte arrays, so passing a string returns null and removes the
            // attribute.
            var prototype = GetPrototype(attrName);
            var attr = prototype == null ? new GenericAttribute(attrName, value) : prototype.CloneWithValue(value);
            if (attr == null)
            {
                Remove(attrName);
            }
            else
            {
                Add(attr);
            }
        }

        public string? GetText(string attrName)
        {
            var attr = GetValue(attrName);
            // A TextAttribute yields its text without the language. Other kinds yield their
            // ToString output, and an absent attribute yields null.
            return attr is TextAttribute t ? t.Value : attr?.ToString();
        }

        public int GetInt(string attrName, int defaultValue = 0)
        {
            // An encode value that is already an int is used directly. Otherwise its text is
            // parsed: a VpsxIntegerAttribute encodes 42 as "42", which parses back to 42. Null or
            // non-numeric text gives defaultValue.
            var val = GetValue(attrName)?.GetEncodeValue();
            if (val is int i)
            {
                return i;
            }
            return int.TryParse(val?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        /// <summary>
        /// Shares GetInt's logic. A VpsxIntegerAttribute goes through the invariant text-parse
        /// branch because its encode value is a string.
        /// </summary>
        public int GetVpsxInteger(string attrName, int defaultValue = 0) => GetInt(attrName, defaultValue);

        /// <summary>
        /// Reads a boolean, a server "Y"/"N" boolean or the text "true"/"false".
        /// </summary>
        public bool GetBool(string attrName, bool defaultValue)
        {
            switch (GetValue(attrName))
            {
                case BooleanAttribute b:
                    return b.Value;
                case VpsxBooleanAttribute vb:
                    return vb.Value;
                case var a:
                    // This case also matches an absent attribute (a is null). bool.TryParse then
                    // fails and defaultValue is returned; text such as "True" parses
                    // case-insensitively.
                    return bool.TryParse(a?.ToString(), out var parsed) ? parsed : defaultValue;
            }
        }

        /// <summary>
        /// Like GetBool, but text reads "Y" as true and "N" as false, in any case; other text gives
        /// the default.
        /// </summary>
        public bool GetVpsxBoolean(string attrName, bool defaultValue = false)
        {
            var attr = GetValue(attrName);
            // Boolean-typed attributes are delegated to GetBool. Everything else goes through
            // GetText, so "y" or "n" from any attribute's text counts, but "true" does not.
            if (attr is BooleanAttribute || attr is VpsxBooleanAttribute)
            {
                return GetBool(attrName, defaultValue);
            }
            var text = GetText(attrName);
            if (string.Equals(text, "Y", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return string.Equals(text, "N", StringComparison.OrdinalIgnoreCase) ? false : defaultValue;
        }

        public IReadOnlyList<string>? GetTextList(string attrName)
        {
            // A single text attribute becomes a one-element list, and any other kind contributes
            // its ToString output. An attribute that is present therefore always yields a list
            // here.
            return GetValue(attrName) switch
            {
                null => null,
                TextListAttribute tl => tl.Values.Select(v => v.Text).ToList(),
                TextAttribute t => new List<string> { t.Value },
                var a => new List<string> { a.ToString()! },
            };
        }

        public Uri? GetUri(string attrName)
        {
            var attr = GetValue(attrName);
            if (attr is UriAttribute u)
            {
                return u.Value;
            }
            return Uri.TryCreate(attr?.ToString(), UriKind.Absolute, out var uri) ? uri : null;
        }

        public IReadOnlyList<Uri>? GetUriList(string attrName)
        {
            // Entries of a URI list that failed to parse are dropped, and a single URI that failed
            // to parse gives an empty list. Other attribute kinds give null rather than a parsed
            // guess.
            return GetValue(attrName) switch
            {
                null => null,
                UriListAttribute ul => ul.Values.Where(v => v != null).Select(v => v!).ToList(),
                UriAttribute u => u.Value == null ? new List<Uri>() : new List<Uri> { u.Value },
                _ => null,
            };
        }

        /// <summary>
        /// Reads a dateTime, a server timestamp or a date written as text; default when absent or
        /// unparsable.
        /// </summary>
        public DateTimeOffset GetDateTime(string attrName)
        {
            switch (GetValue(attrName))
            {
                case null:
                    return default;
                case DateTimeAttribute d:
                    return d.Value;
                case VpsxTimestampAttribute ts:
                    return ts.Value ?? default;
                case VpsxTimestampWithOffsetAttribute tso:
                    return tso.Value ?? default;
                case var a:
                    // Text is parsed with the invariant culture. Failure returns
                    // default(DateTimeOffset), the same value as an absent attribute, so callers
                    // cannot tell the two apart.
                    return DateTimeOffset.TryParse(a.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var dto) ? dto : default;
            }
        }

        public DateTimeOffset? GetVpsxTimestamp(string attrName)
        {
            // Unlike GetDateTime, text is not parsed and the result can be null. Null means
            // absent, an unrelated kind, or a timestamp attribute holding no value.
            return GetValue(attrName) switch
            {
                VpsxTimestampAttribute ts => ts.Value,
                VpsxTimestampWithOffsetAttribute tso => tso.Value,
                DateTimeAttribute d => d.Value,
                _ => null,
            };
        }

        public E GetEnum<E>(string attrName, E defaultValue) where E : struct
        {
            var attr = GetValue(attrName);
            if (attr is EnumAttribute<E> e)
            {
                return e.Value;
            }
            // The fallback accepts an encode value of int only when that number is a defined
            // member of E. Any other number, or a non-int value, gives defaultValue.
            return attr?.GetEncodeValue() is int i && Enum.IsDefined(typeof(E), i) ? (E)(object)i : defaultValue;
        }

        public IReadOnlyList<E>? GetEnumList<E>(string attrName) where E : struct
        {
            // A lone enum attribute is widened to a one-element list. Other kinds give null.
            return GetValue(attrName) switch
            {
                null => null,
                EnumListAttribute<E> el => el.Values,
                EnumAttribute<E> e => new List<E> { e.Value },
                _ => null,
            };
        }

        public IntegerRange? GetIntRange(string attrName)
        {
            // Null when the attribute is absent or its encode value is not an IntegerRange.
            return GetValue(attrName)?.GetEncodeValue() as IntegerRange;
        }

        public IReadOnlyList<IntegerRange>? GetIntRangeList(string attrName)
        {
            // A single range is widened to a one-element list, using the attribute's Range
            // property.
            return GetValue(attrName) switch
            {
                null => null,
                IntegerRangeListAttribute rl => rl.Values,
                IntegerRangeAttribute r => new List<IntegerRange> { r.Range },
                _ => null,
            };
        }

        public IReadOnlyList<int>? GetIntList(string attrName)
        {
            // Only integer kinds match. A range or mixed list attribute returns null here; use
            // GetIntOrIntRangeList for those.
            return GetValue(attrName) switch
            {
                null => null,
                IntegerListAttribute il => il.Values,
                IntegerAttribute i => new List<int> { i.Value },
                _ => null,
            };
        }

        /// <summary>
        /// Integers and the members of every range, as one sorted list.
        /// </summary>
        public IReadOnlyList<int>? GetIntOrIntRangeList(string attrName)
        {
            // Besides the mixed list, this also accepts plain integer lists and single integers,
            // so callers of mixed attributes need only this one getter.
            return GetValue(attrName) switch
            {
                null => null,
                IntegerOrIntegerRangeListAttribute l => l.GetAllValues(),
                IntegerListAttribute il => il.Values,
                IntegerAttribute i => new List<int> { i.Value },
                _ => null,
            };
        }

        public Resolution? GetResolution(string attrName)
        {
            // Null when the attribute is absent or its encode value is not a Resolution.
            return GetValue(attrName)?.GetEncodeValue() as Resolution;
        }

        public IReadOnlyList<Resolution>? GetResolutionList(string attrName)
        {
            return GetValue(attrName) switch
            {
                null => null,
                ResolutionListAttribute rl => rl.Values,
                ResolutionAttribute r => new List<Resolution> { r.Value },
                _ => null,
            };
        }
    }
}

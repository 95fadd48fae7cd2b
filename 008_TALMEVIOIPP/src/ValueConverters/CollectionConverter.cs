using System.Collections;
using System.Text;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// begCollection (RFC 8010 section 3.1.6): the begCollection value itself is empty; each member
/// follows as a memberAttrName value carrying the member name, then the member's value(s), all
/// with empty attribute names, and an endCollection value closes it. A collection value is a
/// dictionary from member name to the member attribute, which keeps each member's value tag.
/// </summary>
public class CollectionConverter : IValueConverter
{
    private readonly ConverterMap _converterMap;

    public CollectionConverter(ConverterMap converterMap)
    {
        _converterMap = converterMap;
    }

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        await context.ReadBufferAsync(length);

        var members = new Dictionary<string, IAttribute>();
        string? name = null;
        var tag = ValueTag.Unknown;
        object? value = null;
        while (true)
        {
            var next = (ValueTag)await context.ReadByteAsync();
            await context.ReadBufferAsync(await context.ReadShortAsync());
            var valLen = await context.ReadShortAsync();

            if (next == ValueTag.EndCollection || next == ValueTag.MemberAttrName)
            {
                if (name != null && value != null)
                {
                    members[name] = MemberPrototype(name, tag, value is List<object?>).CloneWithValue(value!)!;
                }
                if (next == ValueTag.EndCollection)
                {
                    await context.ReadBufferAsync(valLen);
                    return members;
                }
                name = await context.ReadStringAsync(valLen);
                value = null;
                continue;
            }

            if (name == null)
            {
                throw new InvalidDataException("Collection value without a member name");
            }
            var val = await context.ConverterMap.LookupConverter(next).ReadValueAsync(context, valLen);
            // A further value of the same member makes it a 1setOf, as at the top level.
            if (value == null)
            {
                tag = next;
                value = val;
            }
            else
            {
                value = value is List<object?> list ? list : new List<object?> { value };
                ((List<object?>)value).Add(val);
            }
        }
    }

    private static IAttribute MemberPrototype(string name, ValueTag tag, bool isList)
    {
        switch (tag)
        {
            case ValueTag.Boolean:
                return isList ? BooleanListAttribute.Prototype(name, tag) : BooleanAttribute.Prototype(name);
            case ValueTag.DateTime:
                return DateTimeAttribute.Prototype(name);
            case ValueTag.Integer:
            case ValueTag.Enum:
                return isList ? IntegerListAttribute.Prototype(name, tag) : IntegerAttribute.Prototype(name, tag);
            case ValueTag.OctetString:
                return OctetAttribute.Prototype(name, tag);
            case ValueTag.RangeOfInteger:
                return isList ? IntegerRangeListAttribute.Prototype(name, tag) : IntegerRangeAttribute.Prototype(name, tag);
            case ValueTag.Resolution:
                return isList ? ResolutionListAttribute.Prototype(name, tag) : ResolutionAttribute.Prototype(name, tag);
            case ValueTag.Uri:
                return isList ? UriListAttribute.Prototype(name) : UriAttribute.Prototype(name);
            case ValueTag.BeginCollection:
                return CollectionAttribute.Prototype(name);
            default:
                return isList ? TextListAttribute.Prototype(name, tag) : TextAttribute.Prototype(name, tag);
        }
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
        foreach (var member in ((IDictionary<string, IAttribute>)value!).Values)
        {
            WriteTagged(stream, encoding, ValueTag.MemberAttrName, member.Metadata.Name);

            var tag = member.Metadata.ValueTag;
            if (member is TextAttribute txt && txt.HasLanguage() && (tag == ValueTag.TextNoLang || tag == ValueTag.NameNoLang))
            {
                tag = tag == ValueTag.NameNoLang ? ValueTag.NameWithLang : ValueTag.TextWithLang;
            }

            var val = member.GetEncodeValue();
            foreach (var v in val is IList list and not byte[] ? list : new[] { val })
            {
                WriteTagged(stream, encoding, v is IntegerRange ? ValueTag.RangeOfInteger : tag, v);
            }
        }
        WriteTagged(stream, encoding, ValueTag.EndCollection, null);
    }

    private void WriteTagged(Stream stream, Encoding encoding, ValueTag tag, object? value)
    {
        var converter = tag == ValueTag.EndCollection ? OctetStringConverter.Instance : _converterMap.LookupConverter(tag);
        stream.WriteByte((byte)tag);
        Int16Converter.Encode(stream, 0);
        Int16Converter.Encode(stream, converter.GetLength(encoding, value));
        converter.WriteValue(stream, encoding, value);
    }

    /// <summary>
    /// The length of the begCollection value itself, which is always empty; the members are
    /// written after it by <see cref="WriteValue"/>.
    /// </summary>
    public short GetLength(Encoding encoding, object? value) => 0;
}

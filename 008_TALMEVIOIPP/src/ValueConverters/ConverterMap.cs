namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Picks the converter for each value tag. Tags without an entry, including unassigned ones,
/// are read and written as octet strings so their bytes are still consumed.
/// </summary>
public class ConverterMap
{
    public static ConverterMap DefaultInstance { get; } = new ConverterMap();

    private readonly Dictionary<ValueTag, IValueConverter> _converters = new Dictionary<ValueTag, IValueConverter>();

    public ConverterMap()
    {
        // 0x10 to 0x1F are out-of-band; only unsupported, unknown and no-value have a type of
        // their own, the rest read as unknown.
        for (var tag = ValueTag.Unsupported; tag <= ValueTag.OutOfBand12; tag++)
        {
            _converters[tag] = new OutOfBandConverter(OutOfBandValueType.Unknown);
        }
        _converters[ValueTag.Unsupported] = new OutOfBandConverter(OutOfBandValueType.Unsupported);
        _converters[ValueTag.NoValue] = new OutOfBandConverter(OutOfBandValueType.NoValue);

        _converters[ValueTag.Integer] = Int32Converter.Instance;
        _converters[ValueTag.Enum] = Int32Converter.Instance;
        _converters[ValueTag.Boolean] = BooleanConverter.Instance;

        _converters[ValueTag.OctetString] = OctetStringConverter.Instance;
        _converters[ValueTag.DateTime] = DateTimeConverter.Instance;
        _converters[ValueTag.Resolution] = ResolutionConverter.Instance;
        _converters[ValueTag.RangeOfInteger] = RangeOfIntegerConverter.Instance;
        _converters[ValueTag.BeginCollection] = new CollectionConverter(this);
        _converters[ValueTag.TextWithLang] = TextWithLanguageConverter.Instance;
        _converters[ValueTag.NameWithLang] = TextWithLanguageConverter.Instance;

        foreach (var tag in new[] { ValueTag.TextNoLang, ValueTag.NameNoLang, ValueTag.Keyword, ValueTag.Uri, ValueTag.UriScheme,
                     ValueTag.Charset, ValueTag.NaturalLang, ValueTag.MimeType, ValueTag.MemberAttrName })
        {
            _converters[tag] = StringConverter.Instance;
        }
    }

    public IValueConverter LookupConverter(ValueTag tag)
    {
        return _converters.TryGetValue(tag, out var converter) ? converter : OctetStringConverter.Instance;
    }
}

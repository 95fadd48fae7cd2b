/*
 * Holds one text value with an optional language. It encodes as a plain string when no language is
 * set, and as the text-with-language object otherwise.
 */
namespace TALMEVIO.IPP.Attributes
{
    public class TextAttribute : BaseAttribute
    {
        private TextWithLanguage _twl;

        public string Value => _twl.Text;

        public string Language => _twl.Language;

        protected TextAttribute(AttributeMetadata meta, string value, string? language=null)
            : this(meta, new TextWithLanguage(value, language))
        {}

        protected TextAttribute(AttributeMetadata meta, TextWithLanguage twl)
            : base(meta)
        {
            // The Prototype passes null, which becomes an empty TextWithLanguage so that Value and
            // Language can be read.
            if (twl is null)
            {
                _twl = new TextWithLanguage();
                return;
            }
            _twl = twl;
        }

        public override object GetEncodeValue()
        {
            // The encoder receives a bare string whenever the language is null or empty, so the
            // two forms are decided here.
            if (string.IsNullOrEmpty(_twl.Language))
                return _twl.Text;
            return _twl;
        }

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            // Non-text values are stored through ToString with an empty language: setting 5 stores
            // "5", which later encodes as the bare string "5".
            if (value is not TextWithLanguage twl)
                twl = new TextWithLanguage(value.ToString()!, string.Empty);

            return new TextAttribute(Metadata, twl);
        }

        public bool HasLanguage() => !string.IsNullOrEmpty(_twl.Language);

        public override string ToString() => _twl.ToString();

        public static TextAttribute Prototype(string attrName, ValueTag tag=ValueTag.TextNoLang)
            => new(new AttributeMetadata(attrName, tag), (TextWithLanguage?)null!);
    }
}

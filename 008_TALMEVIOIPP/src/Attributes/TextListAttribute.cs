/*
 * Holds a read-only list of text values, each with a language. The constructor taking plain
 * strings gives each one an empty language, and CloneWithValue turns any single value or IList
 * into such a list.
 */
using System.Collections;
using System.Collections.Generic;

namespace TALMEVIO.IPP.Attributes
{
    public class TextListAttribute : BaseAttribute
    {
        public IReadOnlyList<TextWithLanguage> Values { get; }

        public override object GetEncodeValue() => Values;

        /// <summary>
        /// Each string gets an empty language, so every entry later compares as having no language.
        /// </summary>
        protected TextListAttribute(AttributeMetadata meta, List<string> values)
            : base(meta)
        {
            if (values != null)
            {
                var list = new List<TextWithLanguage>();
                foreach (var v in values)
                {
                    list.Add(new TextWithLanguage(v, string.Empty));
                }
                Values = list.AsReadOnly();
                return;
            }
            Values = new List<TextWithLanguage>().AsReadOnly();
        }

        /// <summary>
        /// Wraps the given list without copying it, so it must not be changed afterwards.
        /// </summary>
        protected TextListAttribute(AttributeMetadata meta_, List<TextWithLanguage> values)
            : base(meta_)
        {
            if (values != null)
            {
                Values = values.AsReadOnly();
                return;
            }
            Values = new List<TextWithLanguage>().AsReadOnly();
        }

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            // A string is not an IList, so "abc" becomes a one-element list rather than being
            // split into characters.
            if (value is not System.Collections.IList valueList)
            {
                if (value is not TextWithLanguage twl)
                    twl = new TextWithLanguage(value.ToString()!, string.Empty);
                return new TextListAttribute(Metadata, new List<TextWithLanguage> { twl });
            }

            var values = new List<TextWithLanguage>();
            foreach (var v in valueList)
            {
                // Null entries are dropped, and other objects go through ToString: {"a", null, 3}
                // becomes "a", "3".
                if (v is null)
                    continue;
                if (v is not TextWithLanguage twl)
                    twl = new TextWithLanguage(v.ToString()!, string.Empty);
                values.Add(twl);
            }
            return new TextListAttribute(Metadata, values);
        }

        public override string ToString() => string.Join(", ", Values);

        /// <summary>
        /// The empty string list makes the compiler pick the string overload and gives an empty
        /// Values.
        /// </summary>
        public static TextListAttribute Prototype(string attr, ValueTag tag=ValueTag.TextNoLang)
            => new(new AttributeMetadata(attr, tag), new List<string>());
    }
}

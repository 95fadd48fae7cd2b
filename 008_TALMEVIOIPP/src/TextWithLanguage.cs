/*
 * Holds a text value with its language tag, turning null inputs into empty strings, so formatting
 * and comparison can rely on both fields. Equality matches another instance on both fields, or a
 * plain string when no language is set.
 */
using System;

namespace TALMEVIO.IPP
{
    /// <summary>
    /// Strings with explicit language and locale specified. 
    /// </summary>
    public class TextWithLanguage
    {
        public string Text { get; private set; }
        public string Language { get; private set; }
        public TextWithLanguage()
        {
            Text = string.Empty;
            Language = string.Empty;
        }
        public TextWithLanguage(string text, string lang)
        {
            Text = text ?? string.Empty;
            Language = lang ?? string.Empty;
        }
        /// <summary>
        /// For example, "Hello" with "en" gives "Hello (en)", and with an empty language just
        /// "Hello".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Language))
            {
                return this.Text;
            }
            return $"{Text} ({Language})";
        }
        public override bool Equals(object obj)
        {
            var other = obj as TextWithLanguage;
            if (other != null)
            {
                return Text.Equals(other.Text) && Language.Equals(other.Language);
            }
            // A plain string matches only when Language is empty; for example, text "Hi" with a
            // null language equals "Hi".
            var otherText = obj as string;
            if (otherText != null)
            {
                return string.IsNullOrEmpty(Language) && Text.Equals(otherText);
            }
            return false;
        }
        public override int GetHashCode()
        {
            if (Text == null) return 0;
            return ToString().GetHashCode();
        }
    }
}

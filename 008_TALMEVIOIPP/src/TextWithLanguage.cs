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
            // Text and Language are never null; null arguments are stored as empty strings.
            Text = string.Empty;
            Language = string.Empty;
        }
        public TextWithLanguage(string text, string lang)
        {
            Text = text ?? string.Empty;
            Language = lang ?? string.Empty;
        }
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
            var text2 = obj as TextWithLanguage;
            if (text2 != null)
            {
                // A plain string equals this value only when no language is set, but string.Equals
                // never returns true the other way, so the equality is one-sided.
                return Text.Equals(text2.Text) && Language.Equals(text2.Language);
            }
            var textOnly2 = obj as string;
            if (textOnly2 != null)
            {
                return string.IsNullOrEmpty(Language) && Text.Equals(textOnly2);
            }
            return false;
        }
        public override int GetHashCode()
        {
            if (Text == null) return 0;
            // Hashes the ToString form, so text with no language hashes like its ToString output.
            return ToString().GetHashCode();
        }
    }
}

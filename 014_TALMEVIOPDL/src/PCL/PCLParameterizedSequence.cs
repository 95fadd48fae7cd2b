/*
 * Represents one PCL escape sequence as a parameterized indicator, an optional group character, an
 * optional value and a termination character. GetSequenceWithoutEscape joins these fields into
 * text, and the base class puts ESC in front for ToString and compares that text in Equals and
 * GetHashCode. The boolean properties recognise particular commands by testing fixed combinations
 * of the same fields.
 */
using System;
using System.Text;

namespace TALMEVIO.PDL.PCL
{
    /// <summary>
    /// Represents the components of a PCL sequence that look like [ESC]...[PI][group char][value][termination]
    /// where value is optional for some PCL commands and the termination includes binary data.
    /// </summary>
    public class PCLParameterizedSequence : AbstractPCLSequence
    {
        #region Properties

        /// <summary>
        /// A zero character means unset, which makes IsValid false.
        /// </summary>
        public char ParameterizedIndicator { get; set; }

        /// <summary>
        /// A zero character is left out of the built sequence, so two-part sequences such as ones
        /// with no group character can be represented.
        /// </summary>
        public char GroupCharacter { get; set; }

        public string Value { get; set; }

        public char Termination { get; set; }

        #endregion

        #region Ctor

        public PCLParameterizedSequence()
            : base()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Both the indicator and the termination must be non-zero; otherwise the built text is
        /// empty, so ToString yields only ESC and any two invalid sequences compare equal.
        /// </summary>
        public bool IsValid =>
            0 != ParameterizedIndicator && 0 != Termination;

        /// <summary>
        /// Fields are appended in fixed order: indicator, group, value, termination. For example
        /// '&amp;', 'l', "2", 'A' gives "&amp;l2A", and ToString gives ESC followed by "&amp;l2A".
        /// </summary>
        protected override string GetSequenceWithoutEscape()
        {
            if (!IsValid)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append(ParameterizedIndicator);
            if (0 != GroupCharacter)
                sb.Append(GroupCharacter);
            if (!string.IsNullOrEmpty(Value))
                sb.Append(Value);
            sb.Append(Termination);

            return sb.ToString();
        }

        // Some common/useful sequences

        public bool IsPJLUniversalEndOfLanguage =>
            '%' == ParameterizedIndicator && 'X' == Termination && @"-12345".Equals(Value);

        /// <summary>
        /// Matches any value; IsMacroStart and IsMacroEnd then need the exact strings "0" and "1",
        /// so a value such as "00" matches neither.
        /// </summary>
        public bool IsMacroCommand =>
            '&' == ParameterizedIndicator && 'f' == GroupCharacter && 'X' == Termination;

        public bool IsMacroStart =>
            IsMacroCommand && @"0".Equals(Value);

        public bool IsMacroEnd =>
            IsMacroCommand && @"1".Equals(Value);


        public bool IsCopiesCommand =>
            '&' == ParameterizedIndicator && 'l' == GroupCharacter && 'X' == Termination;

        public bool IsDuplexPageSideCommand =>
            '&' == ParameterizedIndicator && 'a' == GroupCharacter && 'G' == Termination;

        /// <summary>
        /// Matches only when no value is present, so "&amp;l1H" is not treated as this command.
        /// </summary>
        public bool IsPaperSourcePrintPageCommand =>
            '&' == ParameterizedIndicator && 'l' == GroupCharacter && 'H' == Termination && string.IsNullOrEmpty(Value);

        public bool IsFillRectangleCommand =>
            '*' == ParameterizedIndicator && 'c' == GroupCharacter && 'P' == Termination;

        public bool IsStartRasterGraphicsCommand =>
            '*' == ParameterizedIndicator && 'r' == GroupCharacter && 'A' == Termination;

        public bool IsPageMarkingCommand =>
            IsFillRectangleCommand || IsStartRasterGraphicsCommand;

        /// <summary>
        /// The value must parse as a positive integer: "1" or "2" match, while "0", empty or
        /// non-numeric text do not.
        /// </summary>
        public bool IsDuplexCommand =>
            '&' == ParameterizedIndicator && 'l' == GroupCharacter && 'S' == Termination &&
            (!string.IsNullOrEmpty(Value) && int.TryParse(Value, out int dup) && dup > 0);

        public bool IsMonochromeCommand =>
            '&' == ParameterizedIndicator && 'b' == GroupCharacter && 'M' == Termination && @"1".Equals(Value);

        /// <summary>
        /// A null or non-numeric value fails TryParse, so the property is false; "0" is also
        /// rejected by the positive check.
        /// </summary>
        public bool IsForegroundColorCommand =>
            '*' == ParameterizedIndicator && 'v' == GroupCharacter && 'S' == Termination &&
            int.TryParse(Value, out int color) && color > 0;

        public bool IsColorImagingModeCommand =>
            '*' == ParameterizedIndicator && 'v' == GroupCharacter && 'W' == Termination && @"6".Equals(Value);

        public bool IsColorCommand =>
            IsForegroundColorCommand || IsColorImagingModeCommand;

        public bool IsPageSizeCommand =>
            '&' == ParameterizedIndicator && 'l' == GroupCharacter && 'A' == Termination;

        public bool IsTextParsingModeCommand =>
            '&' == ParameterizedIndicator && 't' == GroupCharacter && 'P' == Termination && !string.IsNullOrEmpty(Value);

        /// <summary>
        /// Builds a three-character key from indicator, group and termination and ignores Value. If
        /// GroupCharacter is zero, the key holds a NUL character and matches none of the listed
        /// entries.
        /// </summary>
        public bool IsCommandWithBinaryData =>
            (
                "&bW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // Postscript Comment
                "*bV".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // Transfer Raster Data By Plane
                "*bW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // Transfer Raster Data By Row/Block
                "&nW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // OEM Binary Data
                "&pX".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // Simple Color PCL Image
                "(fW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // Soft Font Data
                "(sW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // PCL Resource
                ")sW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // PCL Resource
                "*cW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}") ||   // PCL Resource
                "*vW".Equals($"{ParameterizedIndicator}{GroupCharacter}{Termination}")      // PCL Resource
            );

        #endregion
    }
}

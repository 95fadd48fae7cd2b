using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class StringChoiceAttribute : AbstractStringChoiceAttribute
    {
        private readonly string[] _choices;
        private readonly string _errorMessage;

        /// <inheritdoc cref="AbstractStringChoiceAttribute"/>
        /// <param name="choices">List of choices.</param>
        /// <param name="errorMessage">The error message to use if validation fails.</param>
        /// <param name="caseSensitive"><c>false</c> if each choice should be treated insensitively; <c>true</c> if each choice should be treated exactly.</param>
        public StringChoiceAttribute(string[] choices, string errorMessage, bool caseSensitive = false)
        {
            // The array is stored by reference, so later changes by the caller affect validation.
            _choices = choices;
            _errorMessage = errorMessage;
            // Matching is ordinal in both modes, so it ignores culture. By default "ABC" matches
            // the choice "abc".
            Comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
        }

        /// <inheritdoc />
        protected override IEnumerable<string> GetOptions(ValidationContext context) => _choices;

        /// <inheritdoc />
        protected override string GetErrorMessage() => _errorMessage;
    }
}

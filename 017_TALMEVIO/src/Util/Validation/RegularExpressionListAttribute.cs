/*
 * Applies one regular expression to every string in a collection and reports a failure with a
 * message that names the field and the pattern.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace TALMEVIO.Util.Validation
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class RegularExpressionListAttribute : RegularExpressionAttribute
    {
        private readonly Regex _regex;

        /// <summary>
        /// Constructor that accepts the regular expression pattern.
        /// </summary>
        /// <param name="pattern">The regular expression pattern to use for validation</param>
        public RegularExpressionListAttribute(string pattern)
            : base(pattern)
        {
            // This separate Regex is reused to test each list entry, while the base class tests
            // one value.
            _regex = new Regex(pattern);
        }

        public override string FormatErrorMessage(string name)
        {
            return string.Format(
                CultureInfo.CurrentCulture,
                "All entries in field {0} must match the regular expression '{1}'.",
                name,
                this.Pattern
            );
        }

        public override bool IsValid(object? value)
        {
            // Unlike the other attributes here, null or a value that is not a string collection
            // fails; an empty list passes because All is true with no items. IsMatch finds a match
            // anywhere in an entry unless the pattern is anchored, so the pattern "[0-9]" accepts
            // "a1".
            return value is IEnumerable<string> list && list.All(v => _regex.IsMatch(v));
        }
    }
}

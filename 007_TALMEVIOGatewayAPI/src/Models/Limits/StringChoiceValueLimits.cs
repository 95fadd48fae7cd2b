using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Gateway.API.Models.Limits
{
    /// <summary>
    /// Limits a string value to one of a set of choices.
    /// </summary>
    public class StringChoiceValueLimits : IValueLimits
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="choices">The allowed values.</param>
        public StringChoiceValueLimits(IEnumerable<string> choices)
        {
            Choices = choices?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// The allowed values.
        /// </summary>
        public IEnumerable<string> Choices { get; }

        /// <summary>
        /// Default value of the field.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <inheritdoc/>
        public bool IsVisible { get; set; } = true;

        /// <inheritdoc/>
        public bool IsEditable { get; set; } = true;

        /// <inheritdoc/>
        public void ThrowIfInvalid(string value)
        {
            if (!Choices.Contains(value, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException($"'{value}' is not one of {string.Join(", ", Choices)}", nameof(value));
        }
    }
}

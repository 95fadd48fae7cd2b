using System;
using System.Globalization;

namespace TALMEVIO.Gateway.API.Models.Limits
{
    /// <summary>
    /// Integer value limits.
    /// </summary>
    public class IntegerValueLimits : IValueLimits
    {
        /// <summary>
        /// Default value of the field.
        /// </summary>
        public int DefaultValue { get; set; }

        /// <summary>
        /// Smallest allowed value.
        /// </summary>
        public int MinValue { get; set; }

        /// <summary>
        /// Largest allowed value.
        /// </summary>
        public int MaxValue { get; set; }

        /// <inheritdoc/>
        public bool IsVisible { get; set; } = true;

        /// <inheritdoc/>
        public bool IsEditable { get; set; } = true;

        /// <inheritdoc/>
        public void ThrowIfInvalid(string value)
        {
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                throw new ArgumentException($"'{value}' is not an integer", nameof(value));

            if (i < MinValue || i > MaxValue)
                throw new ArgumentOutOfRangeException(nameof(value), i, $"Value must be between {MinValue} and {MaxValue}");
        }
    }
}

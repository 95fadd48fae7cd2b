using System;

namespace TALMEVIO.Gateway.API.Models.Limits
{
    /// <summary>
    /// Boolean value limits.
    /// </summary>
    public class BooleanValueLimits : IValueLimits
    {
        /// <summary>
        /// Default value of the field.
        /// </summary>
        public bool DefaultValue { get; set; }

        /// <inheritdoc/>
        public bool IsVisible { get; set; } = true;

        /// <inheritdoc/>
        public bool IsEditable { get; set; } = true;

        /// <inheritdoc/>
        public void ThrowIfInvalid(string value)
        {
            if (!bool.TryParse(value, out _))
                throw new ArgumentException($"'{value}' is not a boolean", nameof(value));
        }
    }
}

using System;

namespace TALMEVIO.Gateway.API.Models.Limits
{
    /// <summary>
    /// String value limits.
    /// </summary>
    public interface IValueLimits
    {
        /// <summary>
        /// Flag if the field is visible for the given security profile.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Flag if the field is editable for the given security profile.
        /// </summary>
        bool IsEditable { get; }

        /// <summary>
        /// Perform a "hard" validation of the given value string and throw exception if invalid.
        /// </summary>
        /// <param name="value">the value string to be tested.</param>
        /// <exception cref="Gateway1Exception">returned if the operation failed; the error code is available in <see cref="Gateway1Exception.Error"/>.</exception>
        void ThrowIfInvalid(string value);
    }
}

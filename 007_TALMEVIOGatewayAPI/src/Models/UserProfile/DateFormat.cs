using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a date format.
    /// </summary>
    public class DateFormat
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="value">The string representing the date format.</param>
        /// <remarks>
        /// This constructor assumes forward slashes ("/") are used as delimiters.
        /// </remarks>
        public DateFormat(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The text value for of the date format.
        /// </summary>
        /// <remarks>
        /// This text representation is for the format using forward slashes ("/") as the delimiter.
        /// </remarks>
        public string Value { get; set; }

        /// <summary>
        /// Return textual contents for this DateFormat instance using a different delimiter,
        /// e.g. DateFormat.Text("/") is the same as DateFormat.Text, but DateFormat.Text("-") will
        /// use dashes as the delimiter.
        /// </summary>
        /// <param name="delimiter">Desired delimiter for the text.</param>
        /// <returns>Date format string using the specified delimiter.</returns>
        public string Text(string delimiter)
        {
            // Every "/" in the value is replaced. For example, "YYYY/MM/DD" with "." gives
            // "YYYY.MM.DD".
            return Value.Replace(BaseDelimiter, delimiter);
        }

        /// <summary>
        /// Delimiter used to delimit date-parts when the date format is specified as a single
        /// constant string.  eg, "YYYY/MM/DD"
        /// </summary>
        public const string BaseDelimiter = "/";
    }

    /// <summary>
    /// List of supported date formats.
    /// </summary>
    public static class SupportedDateFormats
    {
        /// <summary>
        /// The default when no date format is specified.
        /// </summary>
        public const string DefaultValue = "YYYY/MM/DD";

        /// <summary>
        /// List of the <see cref="DateFormat"/> object supported by the login service.
        /// </summary>
        public static List<DateFormat> Formats = new()
        {
            new DateFormat("YYYY/MM/DD"),
            new DateFormat("MM/DD/YYYY"),
            new DateFormat("DD/MM/YYYY"),
        };
    }

    /// <summary>
    /// Attribute that enforces that a property specify one of the supported date formats. Place this
    /// attribute on that property.
    /// </summary>
    public class DateFormatAttribute : ValidationAttribute
    {
        /// <inheritdoc/>
        public override bool IsValid(object value)
        {
            return DateFormatValidation.IsValid(value as string);
        }
    }

    /// <summary>
    /// Provides methods for checking whether a value is a supported date format.
    /// </summary>
    public static class DateFormatValidation
    {
        /// <summary>
        /// Check whether a date format string is one of the supported values.
        /// </summary>
        /// <param name="valueToCheck">Value to check.</param>
        /// <returns>Returns true if the value matches a supported date format value.</returns>
        public static bool IsValid(string valueToCheck)
        {
            // Null and empty pass, so callers fall back to DefaultValue.
            if (string.IsNullOrEmpty(valueToCheck))
                return true;

            // The match is exact and case-sensitive. "yyyy/mm/dd" fails even though the property
            // is marked CaseInsensitive.
            var fmt = SupportedDateFormats.Formats.FirstOrDefault(f => f.Value == valueToCheck);

            return fmt?.Value == valueToCheck;
        }
    }
}

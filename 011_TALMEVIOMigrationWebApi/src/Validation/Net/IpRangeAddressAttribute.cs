using System;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace TALMEVIO.Migration.WebApi.Validation.Net
{
    /// <summary>
    /// Validation attribute that checks that an IP address string can be parsed into an IPv4 or IPv6 address, but is not
    /// one of the single reserved IPv4 and IPv6 addresses.
    /// </summary>
    /// <seealso cref="System.ComponentModel.DataAnnotations.ValidationAttribute" />
    public class IpRangeAddressAttribute : ValidationAttribute
    {
        /// <summary>
        /// Validates the specified value with respect to the current validation attribute.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="context">The context information about the validation operation.</param>
        /// <returns>
        /// An instance of the <see cref="T:System.ComponentModel.DataAnnotations.ValidationResult" /> class.
        /// </returns>
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            // A null value, or one that is not a string, is turned into an exception so that it
            // reports through the same catch as a malformed address.
            IPAddress address;
            try
            {
                address = IPAddress.Parse(value as string ?? throw new ArgumentNullException(nameof(value)));
            }
            catch (Exception e)
            {
                // Any parse failure becomes a validation error rather than escaping the validator;
                // the parser's message is kept for the caller.
                return new ValidationResult($"Invalid IP Address '{value}': {e.Message}");
            }

            if (IPAddress.Any.Equals(address))
            {
                return new ValidationResult($"Invalid IP Address '{value}': IPv4 Any Address");
            }

            if (IPAddress.Broadcast.Equals(address))
            {
                return new ValidationResult($"Invalid IP Address '{value}': IPv4 Broadcast Address");
            }

            if (IPAddress.Loopback.Equals(address))
            {
                return new ValidationResult($"Invalid IP Address '{value}': IPv4 Loopback Address");
            }

            // IPv6None is ::, the unspecified IPv6 address.
            if (IPAddress.IPv6None.Equals(address))
            {
                return new ValidationResult($"Invalid IP Address '{value}': IPv6 None/Empty Address");
            }

            if (IPAddress.IPv6Loopback.Equals(address))
            {
                return new ValidationResult($"Invalid IP Address '{value}': IPv6 Loopback Address");
            }

            return ValidationResult.Success;
        }
    }
}

/*
 * Validates strings as IP addresses limited to the address families given to the constructor,
 * accepting null, empty and non-string values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Sockets;

namespace TALMEVIO.Util.Validation
{
    public class IpAddressAttribute : ValidationAttribute
    {
        private readonly AddressFamily[] _allowedFamilies;

        public IpAddressAttribute(params AddressFamily[] allowedFamilies)
        {
            // A null array becomes empty, which IpAddressValidation treats as allowing any family.
            _allowedFamilies = allowedFamilies ?? Array.Empty<AddressFamily>();
        }

        public override bool IsValid(object value)
        {
            var ipAddress = value as string;

            if (string.IsNullOrEmpty(ipAddress))
            {
                return true;
            }

            return IpAddressValidation.IsValid(ipAddress, _allowedFamilies);
        }
    }
}

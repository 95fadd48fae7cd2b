/*
 * Parses the string with IPAddress.TryParse and, when families are given, requires the parsed
 * family to be one of them; empty input passes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;

namespace TALMEVIO.Util.Validation
{
    public static class IpAddressValidation
    {
        public static bool IsValid(string ipAddress, params AddressFamily[] allowedFamilies)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                return true;
            }

            if (!IPAddress.TryParse(ipAddress, out var parsedAddress))
            {
                return false;
            }

            // An empty list allows any parsed family.
            return allowedFamilies.Length == 0 || allowedFamilies.Contains(parsedAddress.AddressFamily);
        }
    }
}

/*
 * Describes how one URI is routed through a proxy and which credentials apply. Only Password stays
 * settable after creation so that RedactPassword can mask it; null or empty values are left
 * untouched.
 */
using TALMEVIO.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    internal class UriProxyInfo
    {
        public Uri? Uri { get; init; }
        public Uri? ProxyUri { get; init; }
        public bool IsBypassed { get; init; }
        public string? Domain { get; init; }
        public string? Username { get; init; }
        public string? Password { get; set; }

        public void RedactPassword()
        {
            if (!string.IsNullOrEmpty(Password))
            {
                Password = "********";
            }
        }
    }
}

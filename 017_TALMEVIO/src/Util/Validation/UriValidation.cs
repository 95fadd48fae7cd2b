/*
 * Checks URI strings. IsValidUri accepts any well-formed relative or absolute URI.
 * IsValidPrinterUri builds on IsValidIppUri, which parses an absolute URI and allows only the
 * http, https, ipp and ipps schemes.
 */
using System;

namespace TALMEVIO.Util.Validation
{
    public class UriValidation
    {
        /// <summary>
        /// Tests a URI, whether absolute or relative.
        /// </summary>
        /// <param name="uri">The URI to test.</param>
        /// <returns>If the URI is well formed.</returns>
        public static bool IsValidUri(string uri)
        {
            return Uri.IsWellFormedUriString(uri, UriKind.RelativeOrAbsolute);
        }

        public static bool IsValidIppUri(string url, out Uri uri)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }

            var scheme = uri.Scheme;

            if (scheme != Uri.UriSchemeHttp && scheme != Uri.UriSchemeHttps &&
                scheme != "ipp" && scheme != "ipps")
            {
                return false;
            }

            return true;
        }

        public static bool IsValidPrinterUri(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            if (!IsValidIppUri(url, out var uri))
            {
                return false;
            }

            if (uri.Segments.Length < 2)
            {
                return false;
            }

            return true;
        }
    }
}

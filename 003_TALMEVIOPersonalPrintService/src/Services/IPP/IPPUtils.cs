/*
 * Helpers for printer URIs: choosing the scheme that clients on this OS expect, and extracting the
 * base address or host from a URL.
 */
using System.Runtime.InteropServices;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public static class IppUtils
    {
        public static Uri IppUri(string uri)
        {
            return IppUri(new Uri(uri));
        }

        public static Uri IppUri(Uri uri)
        {
            // Windows and VPSX print connectors like urls to be http/https.
            // Unix boxes like CUPS like urls to be ipp/ipps.

            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (isWindows)
            {
                // On Windows the URI is returned unchanged, so http and https stay as they are.
                return uri;
            }

            var ippUri = new UriBuilder(uri);
            if ("https".Equals(ippUri.Scheme))
            {
                ippUri.Scheme = "ipps";
            }
            else
            {
                ippUri.Scheme = "ipp";
            }

            return ippUri.Uri;
        }

        public static string GetVpsxUriFromUri(String ippUrl)
        {
            var uri = new Uri(ippUrl);
            return $"{uri.Scheme}://{uri.Host}:{uri.Port}";
        }


        public static string GetHostFromUri(String ippUrl)
        {
            var uri = new Uri(ippUrl);
            return $"{uri.Host}";
        }
    }
}

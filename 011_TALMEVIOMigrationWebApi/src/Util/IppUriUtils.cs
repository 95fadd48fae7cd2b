using System;

namespace TALMEVIO.Migration.WebApi.Util
{
    /// <summary>
    /// Provides additional utility functions for working with <see cref="Uri"/> instances that specifically have printer/IPP URI schemes.
    /// </summary>
    public static class IppUriUtils
    {
        public static int GetPortNumber(Uri uri)
        {
            int port;
            if (uri.Port > 0 && (uri.OriginalString.Contains($":{uri.Port}/") || uri.OriginalString.Contains($":{uri.Port}?")
                || uri.OriginalString.Contains($":{uri.Port}#") || uri.OriginalString.EndsWith($":{uri.Port}")))
                port = uri.Port;
            else if (uri.Scheme == "ipp" || uri.Scheme == "http")
                port = 631;
            else if (uri.Scheme == "ipps" || uri.Scheme == "https")
                port = 443;

            // default to IPP
            else
                port = 631;

            return port;
        }
    }
}

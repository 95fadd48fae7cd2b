/*
 * Settings that SoapClient reads per request: fallback URI, default page size and event hooks.
 */
using System;

namespace TALMEVIO.VPSX.SOAP
{
    public class SoapClientOptions
    {
        public Uri DefaultUri { get; set; }

        public int RequestPageSize { get; set; } = 500;

        public SoapClientEvents Events { get; set; } = new();
    }
}

/*
 * Printer variant that adds description, host name, address, group and URL strings to
 * AbstractPrinter.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer3 : AbstractPrinter
    {
        public string VPSDescription { get; set; }

        public string Hostname { get; set; }

        public string Address { get; set; }

        public string Group { get; set; }

        public string URL { get; set; }
    }
}

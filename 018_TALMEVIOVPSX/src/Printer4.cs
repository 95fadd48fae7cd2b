/*
 * Printer variant that adds location, department and contact strings to AbstractPrinter.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer4 : AbstractPrinter
    {
        public string Location { get; set; }

        public string Department { get; set; }

        public string Contact { get; set; }
    }
}

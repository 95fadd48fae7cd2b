/*
 * Printer variant that combines job counts, Info text and Properties with location, department and
 * contact strings on top of AbstractPrinter.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer5 : AbstractPrinter
    {
        public int QueuedJobs { get; set; }

        public int RetainedJobs { get; set; }

        public string Info { get; set; }

        public int Properties { get; set; }

        public string Location { get; set; }

        public string Department { get; set; }

        public string Contact { get; set; }
    }
}

/*
 * Printer variant with Properties, queued and retained job counts, and location, department and
 * contact strings on top of AbstractPrinter.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer9 : AbstractPrinter
    {
        public int Properties { get; set; }

        public int QueuedJobs { get; set; }

        public int RetainedJobs { get; set; }

        public string Location { get; set; }

        public string Department { get; set; }

        public string Contact { get; set; }
    }
}

/*
 * Printer variant that adds queued and retained job counts, a communications type, information
 * text and an int Properties value to AbstractPrinter.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer1 : AbstractPrinter
    {
        public int QueuedJobs { get; set; }

        public int RetainedJobs { get; set; }

        public string CommunicationsType { get; set; }

        public string Information { get; set; }

        public int Properties { get; set; }
    }
}

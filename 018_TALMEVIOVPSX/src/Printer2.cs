/*
 * Printer variant that adds an identifier, a boolean PrinterStatus, display text, a code, a host
 * name and a remote queue to AbstractPrinter.
 */
using System;
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer2 : AbstractPrinter
    {
        public string Identifier { get; set; }

        public Boolean PrinterStatus { get; set; }

        public string PrinterDisplay { get; set; }

        public string PrinterCode { get; set; }

        public string Hostname { get; set; }

        public string RemoteQueue { get; set; }
    }
}

/*
 * Printer variant with Properties, location details, an IPP URL string, a MapXY string, and a
 * nullable Connect flag that stays null until assigned.
 */
using System;
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX
{
    public class Printer7 : AbstractPrinter
    {
        public int Properties { get; set; }

        public string Location { get; set; }

        public string Department { get; set; }

        public string Contact { get; set; }

        public string IPPURL { get; set; }

        public string MapXY { get; set; }

        public Nullable<Boolean> Connect { get; set; }
    }
}

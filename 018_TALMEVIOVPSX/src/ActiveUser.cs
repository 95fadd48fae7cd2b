/*
 * Data holder for one active user entry: user and session references, an index, an idle time and a
 * start time that may be null.
 */
using System;

namespace TALMEVIO.VPSX
{
    public class ActiveUser : SOAP.VPSXObject
    {
        public string UserReference { get; set; }

        public string SessionReference { get; set; }

        public int Index { get; set; }

        public int IdleTime { get; set; }

        public Nullable<DateTime> StartTime { get; set; }
    }
}

using System;
using System.Net;
using TALMEVIO.Printing.Pjl;
using TALMEVIO.Printing.Zpl;

namespace TALMEVIO.Printing
{
    /// <summary>
    /// Reports a stage of a raw TCP print job. PjlStatus or ZplStatus is set with
    /// <see cref="RawTcpPrintStatus.PrinterStatusReceived"/>, depending on the status check used.
    /// </summary>
    public class RawTcpPrintStatusEvent : EventArgs
    {
        public RawTcpPrintStatus Status { get; set; }
        public EndPoint? EndPoint { get; set; }
        public long BytesSent { get; set; }
        public PjlStatus? PjlStatus { get; set; }
        public ZplStatus? ZplStatus { get; set; }
    }
}

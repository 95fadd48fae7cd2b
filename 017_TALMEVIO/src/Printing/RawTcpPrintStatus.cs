/*
 * Orders the stages of a raw TCP print from connecting to closed. The later names share those
 * values, so a switch cannot hold case labels for both names of one stage.
 */
namespace TALMEVIO.Printing
{
    public enum RawTcpPrintStatus
    {
        Connecting,
        Connected,
        StatusReceived,
        DataSent,
        Closing,
        Closed,
        // Names used by callers for the stages above.
        SocketConnectStarting = Connecting,
        SocketConnectSucceeded = Connected,
        PrinterStatusReceived = StatusReceived,
        DataPosted = DataSent,
        SocketShutdownStarting = Closing,
        SocketShutdownCompleted = Closed
    }
}

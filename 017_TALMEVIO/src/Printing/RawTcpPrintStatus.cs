namespace TALMEVIO.Printing
{
    /// <summary>
    /// Stages of a raw TCP print job.
    /// </summary>
    public enum RawTcpPrintStatus
    {
        Connecting,
        Connected,
        StatusReceived,
        DataSent,
        Closing,
        Closed
    }
}

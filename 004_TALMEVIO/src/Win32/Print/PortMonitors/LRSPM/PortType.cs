namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    /// <summary>
    /// The kind of a vendor monitor port. It is written to the port INI by name, so the names must
    /// not change.
    /// </summary>
    public enum PortType
    {
        IPP,
        AWPS,
        PipeNotify,
        UserCommand
    }
}

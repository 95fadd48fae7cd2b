namespace TALMEVIO.Win32.Print.PortMonitors
{
    /// <summary>
    /// A port of a port monitor, known by its name.
    /// </summary>
    public interface IPrintPort
    {
        string PortName { get; }
    }
}

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    /// <summary>
    /// When the port hands a job on: as soon as it starts, once data arrives, or after the whole job
    /// is spooled.
    /// </summary>
    public enum ExecuteMode
    {
        Start,
        DataReceived,
        JobComplete
    }
}

/*
 * A port identified only by its name, used with the local port monitor interface.
 */
namespace TALMEVIO.Win32.Print.PortMonitors.Local
{
    public class LocalPort : IPrintPort
    {
        public string PortName { get; }

        public LocalPort(string name)
        {
            this.PortName = name;
        }
    }
}

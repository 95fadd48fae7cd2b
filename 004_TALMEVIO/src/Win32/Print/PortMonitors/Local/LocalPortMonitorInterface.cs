/*
 * Supports only adding and deleting ports, sending the port name as a null-terminated UTF-16
 * string through the monitor XCV handle. Configure and get-config throw NotSupportedException.
 */
using System;
using System.Text;

namespace TALMEVIO.Win32.Print.PortMonitors.Local
{
    public class LocalPortMonitorInterface : AbstractXcvInterface<LocalPort>
    {
        public const string PortMonitorName = "Local Monitor";

        public LocalPortMonitorInterface(string server = "")
            : base("Local Port", server)
        { }

        protected override void DoAddPort(LocalPort port_, out uint status_)
        {
            this.GetMonitorXCV().Invoke("AddPort", port_.PortName, out status_, Encoding.Unicode);
        }

        protected override void DoConfigurePort(LocalPort port_, out uint status_)
        {
            throw new NotSupportedException();
        }

        protected override void DoDeletePort(string name_, out uint status_)
        {
            this.GetMonitorXCV().Invoke("DeletePort", name_, out status_, Encoding.Unicode);
        }

        protected override LocalPort DoGetConfigInfo(string port_, out uint status_)
        {
            throw new NotSupportedException();
        }
    }
}

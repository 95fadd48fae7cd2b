using TALMEVIO.IO;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    /// <summary>
    /// Both constructors fix the port kind to PortType.IPP.
    /// </summary>
    public class IppPort : AbstractPort
    {
        public IppPort(string name_) : base(name_, PortType.IPP)
        {
        }

        public IppPort(IniFile ini_) : base(ini_, PortType.IPP)
        {
        }
    }
}

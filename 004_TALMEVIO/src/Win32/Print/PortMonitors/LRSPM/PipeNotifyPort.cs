/*
 * Adds the name of a pipe to the base port settings and stores it under the "PipeName" INI key.
 */
using TALMEVIO.IO;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    public class PipeNotifyPort : AbstractPort
    {
        public string PipeName { get; private set; }

        public PipeNotifyPort(string name_, string pipeName_)
            : base(name_, PortType.PipeNotify)
        {
            this.PipeName = pipeName_;
        }

        public PipeNotifyPort(IniFile ini_)
            : base(ini_, PortType.PipeNotify)
        {
            string tmpValue;
            // Without a PipeName key the property stays null.
            if (ini_.TryGetGlobalString("PipeName", out tmpValue))
                this.PipeName = tmpValue;
        }

        public override void WriteProperties(IniFile ini_)
        {
            base.WriteProperties(ini_);
            ini_.SetGlobalValue("PipeName", this.PipeName);
        }
    }
}

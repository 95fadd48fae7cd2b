/*
 * Adds a command string to the base port settings and stores it under the "Command" INI key.
 */
using TALMEVIO.IO;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    public class UserCommandPort : AbstractPort
    {
        public string Command { get; private set; }

        public UserCommandPort(string name_, string command_)
            : base(name_, PortType.UserCommand)
        {
            this.Command = command_;
        }

        public UserCommandPort(IniFile ini_)
            : base(ini_, PortType.UserCommand)
        {
            string tmpValue;
            // Without a Command key the property stays null.
            if (ini_.TryGetGlobalString("Command", out tmpValue))
                this.Command = tmpValue;
        }

        public override void WriteProperties(IniFile ini_)
        {
            base.WriteProperties(ini_);
            ini_.SetGlobalValue("Command", this.Command);
        }
    }
}

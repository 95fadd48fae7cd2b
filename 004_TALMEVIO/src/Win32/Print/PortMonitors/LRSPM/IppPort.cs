/*
 * Reads PreferredFormat and RetryDelay from INI on top of the base keys and writes them back.
 */
using TALMEVIO.IO;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    /// <summary>
    /// An IPP port adds a retry delay and an optional preferred format.
    /// Both constructors fix the port kind to PortType.IPP.
    /// </summary>
    public class IppPort : AbstractPort
    {
        public int RetryDelay { get; set; }

        public string? PreferredFormat { get; set; }

        public IppPort(string name_)
            : base(name_, PortType.IPP)
        {
            // Only the name constructor sets 20000; a port read from INI without a RetryDelay key
            // keeps 0.
            this.RetryDelay = 20000;
        }

        public IppPort(IniFile ini_)
            : base(ini_, PortType.IPP)
        {
            string tmpValue;
            if (ini_.TryGetGlobalString("PreferredFormat", out tmpValue))
                this.PreferredFormat = tmpValue;

            int tmpInt;
            if (ini_.TryGetGlobalInt("RetryDelay", out tmpInt))
                this.RetryDelay = tmpInt;
        }

        public override void WriteProperties(IniFile ini_)
        {
            base.WriteProperties(ini_);

            // A null format is omitted, so it reads back as null; an empty string is still
            // written.
            if (this.PreferredFormat != null)
                ini_.SetGlobalValue("PreferredFormat", this.PreferredFormat);

            ini_.SetGlobalValue("RetryDelay", this.RetryDelay.ToString());
        }
    }
}

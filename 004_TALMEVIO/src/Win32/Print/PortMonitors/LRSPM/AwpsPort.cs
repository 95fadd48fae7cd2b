/*
 * Adds a set of policy flags and two groups of connection settings to the base port fields, all
 * stored as global INI keys. The IniFile constructor reads each key only when it is present, and
 * WriteProperties writes every key back after the base keys. Booleans are written with
 * bool.ToString() and numbers with the invariant culture, so port numbers such as 9100 are written
 * without group separators. TcpPrinter is stored under the key "TcpPrtr", and both directions use
 * that same key. A port built by name keeps empty strings, false flags and zero port numbers until
 * it is set.
 */
using System.Globalization;

using TALMEVIO.IO;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    public class AwpsPort : AbstractPort
    {
        public bool EnforcePolicy { get; set; }

        public bool IsDirect { get; set; }

        public bool IsVirtual { get; set; }

        public string VpsxCommType { get; set; } = string.Empty;

        public int VpsxPort { get; set; }

        public string VpsxTcpFamily { get; set; } = string.Empty;

        public string CommType { get; set; } = string.Empty;

        public string TcpHost { get; set; } = string.Empty;

        public int TcpPort { get; set; }

        public string TcpPrinter { get; set; } = string.Empty;

        public string TcpFamily { get; set; } = string.Empty;

        /// <summary>
        /// Sets JobComplete, the same mode the base name constructor already assigns.
        /// </summary>
        public AwpsPort(string name_)
            : base(name_, PortType.AWPS)
        {
            this.ExecuteMode = ExecuteMode.JobComplete;
        }

        public AwpsPort(IniFile ini_)
            : base(ini_, PortType.AWPS)
        {
            // One variable is reused for the three flags, and each property is assigned only when
            // its own key parsed.
            bool dummy;
            if (ini_.TryGetGlobalBool("EnforcePolicy", out dummy))
                this.EnforcePolicy = dummy;

            if (ini_.TryGetGlobalBool("IsDirect", out dummy))
                this.IsDirect = dummy;

            if (ini_.TryGetGlobalBool("IsVirtual", out dummy))
                this.IsVirtual = dummy;

            string tmpValue;
            if (ini_.TryGetGlobalString("VpsxCommType", out tmpValue))
                this.VpsxCommType = tmpValue;

            int vpsxPort;
            if (ini_.TryGetGlobalInt("VpsxPort", out vpsxPort))
                this.VpsxPort = vpsxPort;

            if (ini_.TryGetGlobalString("VpsxTcpFamily", out tmpValue))
                this.VpsxTcpFamily = tmpValue;

            if (ini_.TryGetGlobalString("CommType", out tmpValue))
                this.CommType = tmpValue;

            if (ini_.TryGetGlobalString("TcpHost", out tmpValue))
                this.TcpHost = tmpValue;

            int tcpPort;
            if (ini_.TryGetGlobalInt("TcpPort", out tcpPort))
                this.TcpPort = tcpPort;

            // The property is TcpPrinter, but its key is "TcpPrtr"; WriteProperties uses the same
            // key.
            if (ini_.TryGetGlobalString("TcpPrtr", out tmpValue))
                this.TcpPrinter = tmpValue;

            if (ini_.TryGetGlobalString("TcpFamily", out tmpValue))
                this.TcpFamily = tmpValue;
        }

        public override void WriteProperties(IniFile ini_)
        {
            base.WriteProperties(ini_);

            ini_.SetGlobalValue("EnforcePolicy", this.EnforcePolicy.ToString());
            ini_.SetGlobalValue("IsDirect", this.IsDirect.ToString());
            ini_.SetGlobalValue("IsVirtual", this.IsVirtual.ToString());
            ini_.SetGlobalValue("VpsxCommType", this.VpsxCommType);
            ini_.SetGlobalValue("VpsxPort", this.VpsxPort.ToString(CultureInfo.InvariantCulture));
            ini_.SetGlobalValue("VpsxTcpFamily", this.VpsxTcpFamily);
            ini_.SetGlobalValue("CommType", this.CommType);
            ini_.SetGlobalValue("TcpHost", this.TcpHost);
            ini_.SetGlobalValue("TcpPort", this.TcpPort.ToString(CultureInfo.InvariantCulture));
            ini_.SetGlobalValue("TcpPrtr", this.TcpPrinter);
            ini_.SetGlobalValue("TcpFamily", this.TcpFamily);
        }
    }
}

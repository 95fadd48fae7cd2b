/*
 * Models a configurable print port whose settings are saved and restored as INI text made only of
 * global keys. Each subclass has a name constructor and an IniFile constructor, and the IniFile
 * constructor chains to the base one. Each subclass override of WriteProperties calls the base
 * version first and then adds its own keys. GetIniString runs WriteProperties into a fresh
 * case-sensitive IniFile and serializes it to a string. FromIniString parses such a string and
 * picks the subclass from the "Type" key, which WriteProperties writes from PortType.ToString().
 */
using System;
using System.Globalization;
using System.IO;
using TALMEVIO.IO;
using TALMEVIO.Win32.Print.PortMonitors.LRSPM;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    public abstract class AbstractPort : IPrintPort
    {
        public string? Printer { get; set; }

        public PortType PortType { get; private set; }

        public string PortName { get; private set; }

        public string IppUrl { get; set; }

        public ExecuteMode ExecuteMode { get; set; }

        public int PortCount { get; set; }

        /// <summary>
        /// Defaults for a new port are no printer, an empty IPP URL, JobComplete and one port.
        /// </summary>
        protected AbstractPort(string name_, PortType type_)
        {
            this.Printer = null;
            this.PortType = type_;
            this.PortName = name_;
            this.IppUrl = string.Empty;
            this.ExecuteMode = ExecuteMode.JobComplete;
            this.PortCount = 1;
        }

        /// <summary>
        /// Each key is applied only when present, so an absent key leaves its property at its C#
        /// default. A missing PortCount therefore gives 0 rather than the 1 the name constructor
        /// sets, and a missing Name leaves PortName null.
        /// </summary>
        protected AbstractPort(IniFile ini_, PortType type_)
        {
            this.PortType = type_;

            string tmpValue = string.Empty;
            if (ini_.TryGetGlobalString("Name", out tmpValue))
                this.PortName = tmpValue;

            if (ini_.TryGetGlobalString("IppUrl", out tmpValue))
                this.IppUrl = tmpValue;

            // "ExecuteMode" is used when both keys exist, while WriteProperties writes only
            // "ExecMode". Matching ignores case, so "DataReceived" written by ToString reads back
            // as DataReceived.
            if (ini_.TryGetGlobalString("ExecuteMode", out tmpValue) || ini_.TryGetGlobalString("ExecMode", out tmpValue))
            {
                switch (tmpValue.ToLowerInvariant())
                {
                    case "start":
                        this.ExecuteMode = ExecuteMode.Start;
                        break;

                    case "datareceived":
                        this.ExecuteMode = ExecuteMode.DataReceived;
                        break;

                    // Any unrecognised value, for example "later", falls through to JobComplete.
                    default:
                    case "jobcomplete":
                        this.ExecuteMode = ExecuteMode.JobComplete;
                        break;
                }
            }

            int portCount = 0;
            if (ini_.TryGetGlobalInt("PortCount", out portCount))
                this.PortCount = portCount;

            if (ini_.TryGetGlobalString("Printer", out tmpValue))
                this.Printer = tmpValue;
        }

        public virtual void WriteProperties(IniFile ini_)
        {
            ini_.SetGlobalValue("Type", this.PortType.ToString());
            ini_.SetGlobalValue("Name", this.PortName);
            ini_.SetGlobalValue("IppUrl", this.IppUrl);
            ini_.SetGlobalValue("ExecMode", this.ExecuteMode.ToString());
            ini_.SetGlobalValue("PortCount", this.PortCount.ToString(CultureInfo.InvariantCulture));

            // A null or empty Printer is not written, so reading the text back leaves Printer
            // null.
            if (!string.IsNullOrEmpty(this.Printer))
                ini_.SetGlobalValue("Printer", this.Printer);
        }

        public override string ToString()
        {
            return this.PortName;
        }

        public string GetIniString()
        {
            var sb = new System.Text.StringBuilder();
            using (var sw = new StringWriter(sb))
            {
                var ini = new IniFile()
                {
                    CaseSensitive = true
                };
                this.WriteProperties(ini);
                ini.Write(sw);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The Type value must equal a PortType name exactly: "IPP" builds an IppPort, "ipp"
        /// throws, and text with no Type key throws as well.
        /// </summary>
        public static AbstractPort FromIniString(string ini_)
        {
            using (var sr = new StringReader(ini_))
            {
                var ini = new IniFile()
                {
                    CaseSensitive = true
                };
                ini.Parse(sr);

                string portType;
                if (ini.TryGetGlobalString("Type", out portType))
                {
                    if (portType == PortType.AWPS.ToString())
                        return new AwpsPort(ini);
                    else if (portType == PortType.IPP.ToString())
                        return new IppPort(ini);
                    else if (portType == PortType.PipeNotify.ToString())
                        return new PipeNotifyPort(ini);
                    else if (portType == PortType.UserCommand.ToString())
                        return new UserCommandPort(ini);
                    else
                        throw new Exception("Invalid port type: " + portType);
                }

                throw new Exception("No Type property found in INI string");
            }
        }
    }
}

/*
 * Describes a standard TCP/IP port and converts it to and from the version-1 TcpmonPortData1
 * structure that the monitor's XCV calls use. Add, configure and delete marshal a structure in
 * with InvokeWithInputStruct. Get-config marshals a version-1 config request in and reads the port
 * structure back out. CreatePortData is the single place that builds the outgoing structure,
 * setting cbSize and null-terminating every string field. GetAllPorts lists the server's ports and
 * fetches the configuration of each port handled by this monitor in parallel.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.Win32.Print.PortMonitors.TCPMON
{
    public class StandardTcpIpPort : IPrintPort
    {
        public string PortName { get; set; }
        public TcpIpProtocol Protocol { get; set; }
        public string HostAddress { get; set; }
        public string SnmpCommunity { get; set; }
        public bool DoubleSpool { get; set; }
        public string Queue { get; set; }
        public string IpAddress { get; set; }
        public uint PortNumber { get; set; }
        public bool SnmpEnabled { get; set; }
        public uint SnmpDeviceIndex { get; set; }

        /// <summary>
        /// The numeric values match the dwProtocol values exchanged with the monitor.
        /// </summary>
        public enum TcpIpProtocol : uint
        {
            Unknown = 0,
            RawTcp = 1,
            LPR = 2
        }

        /// <summary>
        /// A new port defaults to raw TCP on port 9100 with SNMP off and the community "public".
        /// </summary>
        public StandardTcpIpPort()
        {
            PortName = "";
            Protocol = TcpIpProtocol.RawTcp;
            HostAddress = "";
            SnmpCommunity = "public";
            DoubleSpool = false;
            Queue = "";
            IpAddress = "";
            PortNumber = 9100;
            SnmpEnabled = false;
            SnmpDeviceIndex = 0;
        }
    }

    public class TcpMonInterface : AbstractXcvInterface<StandardTcpIpPort>
    {
        public const string MONITOR_NAME = "Standard TCP/IP Port";

        public TcpMonInterface(string server_ = "")
            : base(MONITOR_NAME, server_)
        {
        }

        protected override void DoAddPort(StandardTcpIpPort port_, out uint status_)
        {
            var portData = CreatePortData(port_);
            this.GetMonitorXCV().InvokeWithInputStruct<TcpmonPortData1>("AddPort", ref portData, out status_);
        }

        protected override StandardTcpIpPort DoGetConfigInfo(string port_, out uint status_)
        {
            // dwVersion = 1 in the request selects the version-1 layout; portData is the output
            // buffer.
            var configInfo = new TcpmonConfigInfoData1() { dwVersion = 1 };
            var portData = new TcpmonPortData1();
            this.GetPortXCV(port_, AccessMask.GenericRead).InvokeWithStructs<TcpmonConfigInfoData1, TcpmonPortData1>("GetConfigInfo", ref configInfo, ref portData, out status_);

            // On a nonzero status no port is built and the caller gets null.
            if (status_ != 0)
                return null;

            var protocol = StandardTcpIpPort.TcpIpProtocol.Unknown;
            // Any protocol number other than 1 or 2 maps to Unknown.
            switch (portData.dwProtocol)
            {
                case 1:
                    protocol = StandardTcpIpPort.TcpIpProtocol.RawTcp;
                    break;

                case 2:
                    protocol = StandardTcpIpPort.TcpIpProtocol.LPR;
                    break;
            }

            // The monitor's 0/1 words become booleans, and any nonzero value counts as true.
            return new StandardTcpIpPort()
            {
                PortName = portData.sztPortName,
                Protocol = protocol,
                HostAddress = portData.sztHostAddress,
                SnmpCommunity = portData.sztSNMPCommunity,
                DoubleSpool = portData.dwDoubleSpool != 0,
                Queue = portData.sztQueue,
                IpAddress = portData.sztIPAddress,
                PortNumber = portData.dwPortNumber,
                SnmpEnabled = portData.dwSNMPEnabled != 0,
                SnmpDeviceIndex = portData.dwSNMPDevIndex
            };
        }

        protected override void DoConfigurePort(StandardTcpIpPort port_, out uint status_)
        {
            var portData = CreatePortData(port_);
            // Configuration goes through a port handle opened with administer access, while add
            // and delete use the monitor handle.
            this.GetPortXCV(port_.PortName, AccessMask.ServerAccessAdminister).InvokeWithInputStruct<TcpmonPortData1>("ConfigPort", ref portData, out status_);
        }

        protected override void DoDeletePort(string name_, out uint status_)
        {
            // Only the name, version 1 and a zero reserved word are sent.
            var deleteData = new TcpmonDeletePortData1()
            {
                sztPortName = name_,
                dwVersion = 1,
                dwReserved = 0
            };

            this.GetMonitorXCV().InvokeWithInputStruct<TcpmonDeletePortData1>("DeletePort", ref deleteData, out status_);
        }

        private static TcpmonPortData1 CreatePortData(StandardTcpIpPort port_)
        {
            var portData = new TcpmonPortData1()
            {
                sztPortName = port_.PortName,
                dwVersion = 1,
                dwProtocol = (uint)port_.Protocol,
                dwReserved = 0,
                Reserved = new byte[540],
                sztHostAddress = port_.HostAddress,
                sztSNMPCommunity = port_.SnmpCommunity,
                dwDoubleSpool = (uint)(port_.DoubleSpool ? 1 : 0),
                sztQueue = port_.Queue,
                sztIPAddress = port_.IpAddress,
                dwPortNumber = port_.PortNumber,
                dwSNMPEnabled = (uint)(port_.SnmpEnabled ? 1 : 0),
                dwSNMPDevIndex = port_.SnmpDeviceIndex,
            };
            // cbSize holds the marshalled size of the whole structure, including the 540-byte
            // Reserved array.
            portData.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(portData);

            // Each string gets an explicit terminator: "P1" becomes "P1\0", while "P1\0" and null
            // stay as they are.
            NullTerminate(ref portData.sztPortName);
            NullTerminate(ref portData.sztHostAddress);
            NullTerminate(ref portData.sztSNMPCommunity);
            NullTerminate(ref portData.sztQueue);
            NullTerminate(ref portData.sztIPAddress);

            return portData;
        }

        private static void NullTerminate(ref string str_)
        {
            if (str_ != null && !str_.EndsWith("\0"))
                str_ = str_ + "\0";
        }

        public IEnumerable<StandardTcpIpPort> GetAllPorts()
        {
            var results = new ConcurrentBag<StandardTcpIpPort>();

            // The server name is prefixed with two backslashes before listing ports. Only ports
            // whose monitor description equals MONITOR_NAME are queried.
            Parallel.ForEach(PortInfo.GetPorts("\\\\" + this.Server).Where(port => port.MonitorDescription == TcpMonInterface.MONITOR_NAME),
                (port) =>
                {
                    // ConcurrentBag lets the parallel workers add results safely, but the order it
                    // returns is unspecified.
                    results.Add(GetPortConfig(port.Name));
                });

            return results;
        }
    }
}

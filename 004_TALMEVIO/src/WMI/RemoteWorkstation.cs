using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.Versioning;

namespace TALMEVIO.WMI
{
    /// <summary>
    /// Runs WMI queries against the root\cimv2 namespace of a machine. The connection is made on the
    /// first query; the timeout applies to connecting and to each enumeration step.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class RemoteWorkstation
    {
        private ManagementScope? _scope;

        public string Machine { get; }

        public TimeSpan Timeout { get; }

        public RemoteWorkstation(string machine, int timeoutMs)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException();

            // An empty name means the local machine.
            Machine = string.IsNullOrEmpty(machine) ? "." : machine;
            Timeout = TimeSpan.FromMilliseconds(timeoutMs);
        }

        /// <summary>
        /// Runs a WQL query and yields its results as WMI returns them. Connection and query errors
        /// surface as ManagementException or COMException during enumeration.
        /// </summary>
        public IEnumerable<ManagementBaseObject> RunWmiQuery(string query)
        {
            var scope = GetScope();
            var options = new System.Management.EnumerationOptions
            {
                Timeout = Timeout,
                ReturnImmediately = true,
                Rewindable = false
            };

            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query), options);
            using var results = searcher.Get();
            foreach (ManagementBaseObject obj in results)
            {
                yield return obj;
            }
        }

        private ManagementScope GetScope()
        {
            if (_scope == null)
            {
                var connection = new ConnectionOptions
                {
                    Timeout = Timeout,
                    Impersonation = ImpersonationLevel.Impersonate,
                    Authentication = AuthenticationLevel.PacketPrivacy,
                    EnablePrivileges = true
                };
                var scope = new ManagementScope($@"\\{Machine}\root\cimv2", connection);
                scope.Connect();
                _scope = scope;
            }

            return _scope;
        }
    }
}

using System;
using System.Collections.Generic;

namespace TALMEVIO.Win32.Print.PortMonitors
{
    /// <summary>
    /// Base of the port monitor interfaces. It opens XCV handles on the monitor and on single ports
    /// as they are needed, keeps them for reuse and closes them all on Dispose. The public methods
    /// throw when the monitor reports a nonzero status, except GetPortConfig, which gives null.
    /// </summary>
    public abstract class AbstractXcvInterface<TPort> : IDisposable where TPort : IPrintPort
    {
        private readonly object _syncLock = new object();
        private readonly Dictionary<string, XcvHandle> _portHandles = new Dictionary<string, XcvHandle>(StringComparer.OrdinalIgnoreCase);
        private XcvHandle? _monitorHandle = null;
        private bool disposedValue;

        /// <summary>
        /// The name the monitor is installed under, for example "Standard TCP/IP Port".
        /// </summary>
        public string MonitorName { get; }

        /// <summary>
        /// The print server's host name, or empty for the local spooler.
        /// </summary>
        public string Server { get; }

        protected AbstractXcvInterface(string monitorName_, string server_)
        {
            this.MonitorName = monitorName_;
            this.Server = server_ ?? string.Empty;
        }

        public void AddPort(TPort port_)
        {
            this.DoAddPort(port_, out uint status);
            XcvHandle.ThrowIfStatusInvalid(status);
        }

        public void ConfigurePort(TPort port_)
        {
            this.DoConfigurePort(port_, out uint status);
            XcvHandle.ThrowIfStatusInvalid(status);
        }

        public void DeletePort(string name_)
        {
            this.DoDeletePort(name_, out uint status);
            XcvHandle.ThrowIfStatusInvalid(status);
        }

        /// <summary>
        /// Reads the settings of one port; null when the monitor reports a nonzero status, for
        /// example because it has no such port.
        /// </summary>
        public TPort GetPortConfig(string name_)
        {
            return this.DoGetConfigInfo(name_, out _);
        }

        protected abstract void DoAddPort(TPort port_, out uint status_);

        protected abstract void DoConfigurePort(TPort port_, out uint status_);

        protected abstract void DoDeletePort(string name_, out uint status_);

        protected abstract TPort DoGetConfigInfo(string port_, out uint status_);

        /// <summary>
        /// The handle on the monitor itself, opened with administer access, which adding and
        /// deleting ports need.
        /// </summary>
        protected XcvHandle GetMonitorXCV()
        {
            lock (_syncLock)
            {
                ObjectDisposedException.ThrowIf(disposedValue, this);
                return _monitorHandle ??= XcvHandle.OpenMonitorXcv(AccessMask.ServerAccessAdminister, this.MonitorName, this.Server);
            }
        }

        /// <summary>
        /// The handle on one port. One handle is kept per port and access, so calls from several
        /// threads share it.
        /// </summary>
        protected XcvHandle GetPortXCV(string port_, AccessMask access_)
        {
            lock (_syncLock)
            {
                ObjectDisposedException.ThrowIf(disposedValue, this);
                var key = ((uint)access_).ToString("X8") + "," + port_;
                if (!_portHandles.TryGetValue(key, out var handle))
                {
                    handle = XcvHandle.OpenPortXcv(access_, port_, this.Server);
                    _portHandles[key] = handle;
                }
                return handle;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (_syncLock)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        foreach (var handle in _portHandles.Values)
                            handle.Dispose();
                        _portHandles.Clear();

                        _monitorHandle?.Dispose();
                        _monitorHandle = null;
                    }

                    disposedValue = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Reads a terminal's name and IP address from a registry key chosen by the subclass, which
 * supplies the hive, key path and value names. Both getters share one lazy load. The first call,
 * or any call with forceRefresh, reads both values together, and later calls return the cached
 * strings.
 */
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    [SupportedOSPlatform("windows")]
    internal abstract class WindowsRegistryTerminalInfoSource<TSource> : IVspaTerminalInfoSource, IRegistryTerminalInfoSource
        where TSource : IRegistryTerminalInfoSource
    {
        private readonly ILogger<TSource> _logger;
        private bool _initialized = false;
        private string _name = null;
        private string _ip = null;

        public abstract VspaTerminalInfoMode Mode { get; }

        public abstract RegistryHive Hive { get; }

        public abstract string KeyName { get; }

        public abstract string NameValue { get; }

        public abstract string IpValue { get; }

        protected WindowsRegistryTerminalInfoSource(ILogger<TSource> logger)
        {
            _logger = logger;
        }

        public Task<string> GetNameAsync(bool forceRefresh = false)
        {
            EnsureInitialized(forceRefresh);
            return Task.FromResult(_name);
        }

        public Task<string> GetIpAddressAsync(bool forceRefresh = false)
        {
            EnsureInitialized(forceRefresh);
            return Task.FromResult(_ip);
        }

        private void EnsureInitialized(bool forceRefresh = false)
        {
            if (_initialized && !forceRefresh)
            {
                return;
            }

            // Set before reading, so a missing key or a registry error is not retried on later
            // calls; only forceRefresh reads again.
            _initialized = true;

            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(Hive, RegistryView.Default))
                using (RegistryKey softwareKey = baseKey.OpenSubKey(KeyName, false))
                {
                    if (softwareKey == null)
                    {
                        // A missing key leaves the cached values as they were: null on the first
                        // load, or the earlier values after a refresh.
                        return;
                    }

                    // An absent value yields null rather than an error.
                    _name = softwareKey.GetValue(NameValue)?.ToString();
                    _ip = softwareKey.GetValue(IpValue)?.ToString();
                }
            } 
            catch (Exception ex)
            {
                // Errors are logged with the full registry location and swallowed, so callers get
                // whatever was cached.
                _logger.WithProperty("mode", Mode)
                    .WithProperty("hive", Hive)
                    .WithProperty("keyName", KeyName)
                    .WithProperty("nameValue", NameValue)
                    .WithProperty("ipValue", IpValue)
                    .LogError(ex, "Failed to read VSPA terminal info from registry");
            }
        }
    }
}

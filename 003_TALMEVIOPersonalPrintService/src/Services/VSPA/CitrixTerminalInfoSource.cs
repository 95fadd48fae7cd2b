using System.Runtime.Versioning;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    /// <summary>
    /// Citrix XenApp keeps the ICA client of each session under the session's Connection key.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class CitrixTerminalInfoSource : WindowsRegistryTerminalInfoSource<CitrixTerminalInfoSource>
    {
        public CitrixTerminalInfoSource(ILogger<CitrixTerminalInfoSource> logger) : base(logger)
        {
        }

        public override VspaTerminalInfoMode Mode => VspaTerminalInfoMode.Citrix;

        public override RegistryHive Hive => RegistryHive.LocalMachine;

        public override string KeyName => $@"SOFTWARE\Citrix\Ica\Session\{System.Diagnostics.Process.GetCurrentProcess().SessionId}\Connection";

        public override string NameValue => "ClientName";

        public override string IpValue => "ClientAddress";
    }
}

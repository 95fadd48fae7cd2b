using System.Runtime.Versioning;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    /// <summary>
    /// VMware Horizon View writes the client of the session into the user's volatile environment.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class VmWareTerminalInfoSource : WindowsRegistryTerminalInfoSource<VmWareTerminalInfoSource>
    {
        public VmWareTerminalInfoSource(ILogger<VmWareTerminalInfoSource> logger) : base(logger)
        {
        }

        public override VspaTerminalInfoMode Mode => VspaTerminalInfoMode.VMware;

        public override RegistryHive Hive => RegistryHive.CurrentUser;

        public override string KeyName => @"Volatile Environment";

        public override string NameValue => "ViewClient_Machine_Name";

        public override string IpValue => "ViewClient_IP_Address";
    }
}

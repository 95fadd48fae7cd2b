using System.Runtime.Versioning;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    /// <summary>
    /// Values set for Personal Print Manager (for example by a logon script) in the user's volatile environment.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class PpmRegistryTerminalInfoSource : WindowsRegistryTerminalInfoSource<PpmRegistryTerminalInfoSource>
    {
        public PpmRegistryTerminalInfoSource(ILogger<PpmRegistryTerminalInfoSource> logger) : base(logger)
        {
        }

        public override VspaTerminalInfoMode Mode => VspaTerminalInfoMode.PPM;

        public override RegistryHive Hive => RegistryHive.CurrentUser;

        public override string KeyName => @"Volatile Environment";

        public override string NameValue => "PPM_Client_Name";

        public override string IpValue => "PPM_Client_IP";
    }
}

/*
 * Names a registry hive, a key, and the value names that hold a terminal's name and IP.
 */
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    internal interface IRegistryTerminalInfoSource
    {
        RegistryHive Hive { get; }
        string KeyName { get; }
        string NameValue { get; }
        string IpValue { get; }
    }
}

/*
 * Holds a registry location: hive (LocalMachine unless set), view, key and value name. The
 * attribute marks the type as Windows-only.
 */
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth;

[SupportedOSPlatform("windows")]
public class WindowsRegistryLoginIdConfig
{
    public RegistryHive Hive { get; set; } = RegistryHive.LocalMachine;
    public RegistryView View { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}

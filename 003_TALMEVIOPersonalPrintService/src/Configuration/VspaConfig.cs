/*
 * Enumerations for configuration choices: IP address family, mapping target, operation mode, and
 * the source of terminal information.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.PersonalPrint.Service.Configuration
{
    public enum VspaAddressFamily
    {
        IPv4, IPv6
    }

    public enum VspaMappingType
    {
        Terminal, User
    }

    public enum VspaOperation
    {
        Disabled,
        Automatic,
        CommandLine
    }

    public enum VspaTerminalInfoMode
    {
        LocalMachine,
        PPM,
        VMware,
        Citrix,
        RemoteDesktop,
        Environment,
    }
}

/*
 * Finds the machine's domain name. On Windows it asks for the DNS domain, and if that throws or
 * comes back empty, it falls back to the joined domain or workgroup name. Other platforms get an
 * empty string, and the result is never null.
 */
using System.Runtime.InteropServices;
using TALMEVIO.Logging;
using TALMEVIO.Win32;
using Log = TALMEVIO.Logging.Log;

namespace TALMEVIO.Util;

public class MachineDomainName
{
    public static string GetMachineDomainName()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return string.Empty;
        }

        string machineDomainName = string.Empty;
        try
        {
            // The DNS domain is lowercased; the fallback name below is not.
            machineDomainName = Computer.GetComputerNameEx(Computer.ComputerNameFormat.ComputerNameDnsDomain)?.ToLowerInvariant();
        }
        catch (WindowsException)
        {
            // computer is probably not joined to a domain, ignore
        }

        if (!string.IsNullOrEmpty(machineDomainName))
            {
                return machineDomainName;
            }

        Log.GetLogger<MachineDomainName>().Warn("Computer is not joined to a domain, checking for workgroup instead");
        // A null result becomes empty, and the join status is discarded.
        machineDomainName = Computer.GetJoinedDomain(out NetJoinStatus _) ?? string.Empty;
        return machineDomainName;
    }
}

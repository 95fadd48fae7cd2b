using TALMEVIO.Cups.Models;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Cups;

public static class CupsDestinationExtensions
{
    private static readonly HashSet<string> AcceptedSchemes = new()
    {
        "ipp", // this is actually never returned by cups
        "http",
        "https",
        "https", // raw (pdm)
    };
    
    /// <summary>
    /// Returns true only for an absolute device-uri with an accepted scheme, whose destination name
    /// is not in ppmPrinters and which is not a Bonjour, shared or cups-browsed endpoint.
    /// </summary>
    public static bool TryGetPossiblePdmUri(this CupsDestination dest, IEnumerable<string> ppmPrinters, out Uri? uri)
    {
        uri = null;
        // not checking Instance is null is intentional
        var deviceUri = dest.Options.FirstOrDefault(kv => "device-uri".Equals(kv.Key)).Value;
        if (string.IsNullOrEmpty(deviceUri))
        {
            return false;
        }

        if (!Uri.TryCreate(deviceUri, UriKind.Absolute, out uri))
        {
            return false;
        }

        var ret = AcceptedSchemes.Contains(uri.Scheme) && // check accepted scheme
                   !ppmPrinters.Contains(dest.Name) && // exclude destinations that are already existing in PPM
                   !uri.Host.Contains("._tcp.") && // exclude bonjour-advertised printers that only gets populated on macos
                   !uri.AbsolutePath.Contains("/printers/") && // exclude cups shared or default printer endpoints
                   !uri.AbsolutePath.Contains("/ipp/");        // exclude cups-browsed shared printers (bot recognize printers)
        // TryCreate may already have set uri, so it is cleared here; false therefore always comes
        // with a null uri.
        if (!ret)
        {
            uri = null;
        }
        return ret;
    }
}

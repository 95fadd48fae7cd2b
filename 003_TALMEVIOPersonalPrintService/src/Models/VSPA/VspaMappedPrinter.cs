/*
 * Pairs a session printer with a URL, copying its name, server, sources and default flag.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.VSPA;

public class VspaMappedPrinter : VspaSessionPrinter

{
    public VspaMappedPrinter() { }

    public VspaMappedPrinter(VspaSessionPrinter printer, string url)
    {
        this.PrinterName = printer.PrinterName;
        this.Server = printer.Server;
        this.Sources = printer.Sources;
        this.IsDefault = printer.IsDefault;
        this.Url = url;
    }

    public new string? Url { get; init; }
    /// <summary>
    /// Trailing slashes are trimmed first, so a URL ending in '/' still yields its last segment.
    /// </summary>
    public string Name => Url.TrimEnd('/').SubstringAfterLast('/');
}

/*
 * One mapping from an IPP server and port to LRSQ primary and alternate servers and ports.
 * GetUrlBase turns the IPP side into an HTTP base URL.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class IPPToTALMEVIOQueueConfiguration
{
    public string? IppServer { get; set; }
    public int? IppPort { get; set; }

    public string? LrsqServer { get; set; }
    public int? LrsqPort { get; set; }

    public string? LrsqAltServer { get; set; }
    public int? LrsqAltPort { get; set; }

    public string GetUrlBase()
    {
        // 'Strip ipp://
        var ippServer = IppServer;
        if (ippServer.StartsWith("ipp://"))
        {
            ippServer = ippServer.Substring("ipp://".Length);
        }

        if (!ippServer.StartsWith("http://"))
        {
            ippServer = "http://" + ippServer;
        }

        return $"{ippServer}:{IppPort.GetValueOrDefault(631)}";
    }
}

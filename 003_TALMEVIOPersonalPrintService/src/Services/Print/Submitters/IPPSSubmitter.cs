/*
 * IPP submitter that inherits all IPPSubmitter behaviour and differs only in reporting IPPS as its
 * protocol, set once in the constructor.
 */
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class IPPSSubmitter : IPPSubmitter
{
    public IPPSSubmitter(ILogger<IPPSubmitter> logger, IIPPClientProvider clientProvider, IOptionsMonitor<PrintingConfiguration> config)
        : base(logger, clientProvider, config)
    {
        Protocol = PrintProtocol.IPPS;
    }
}

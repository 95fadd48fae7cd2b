using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

/// <summary>
/// Uses the direct IPP submitter unchanged apart from the protocol it reports, which makes it
/// send over https.
/// </summary>
public class DirectIppsSubmitter : DirectIppSubmitter
{
    public DirectIppsSubmitter(ILogger<DirectIppSubmitter> logger, IOptionsMonitor<PrintingConfiguration> printingOptions, HttpClient httpClient, IServiceProvider serviceProvider)
        : base(logger, printingOptions, httpClient, serviceProvider)
    {
        Protocol = PrintProtocol.DirectIPPS;
    }
}

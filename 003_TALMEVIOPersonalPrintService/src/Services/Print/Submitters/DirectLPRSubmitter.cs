/*
 * LPR submitter variant that keeps all of the base LPRSubmitter behaviour and only reports
 * DirectLPR as its protocol, set in the constructor.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class DirectLPRSubmitter : LPRSubmitter
{
    public DirectLPRSubmitter(ILogger<LPRSubmitter> logger, IOptionsMonitor<PrintingConfiguration> config, ISnmpPrinterStatusProvider snmpStatusProvider)
        : base(logger, config, snmpStatusProvider)
    {
        Protocol = PrintProtocol.DirectLPR;
    }
}

/*
 * Resolves the login identity that owns a print job by choosing a remote-auth action from the
 * job's printer type and passing it to the login provider.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public class PrintJobOwnerProvider : IPrintJobOwnerProvider
{
    private readonly ILoginIdProvider _loginProvider;

    public PrintJobOwnerProvider(ILoginIdProvider loginProvider) 
    {
        _loginProvider = loginProvider;
    }

    public async Task<LoginIdResult> GetPrintJobOwnerAsync(ManagedJob job)
    {
        // The AnyPrint default is always overwritten: PersonalQ wins over direct, and a printer
        // that is neither maps to PrintToServer.
        ActionRequiringRemoteAuth action = ActionRequiringRemoteAuth.AnyPrint;
        if (job.Printer.IsPersonalQ == true)
        {
            action = ActionRequiringRemoteAuth.PrintToPersonalQ;
        }
        else if (job.Printer.PrinterIsDirect == true)
        {
            action = ActionRequiringRemoteAuth.DirectPrint;
        }
        else
        {
            action = ActionRequiringRemoteAuth.PrintToServer;
        }

        var result = await _loginProvider.GetLoginIdResultAsync(action);

        return result;
    }
}

/*
 * Shows the driver upload or modify wizard for a given URL.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

public interface IDriverUploadService
{
    Task DisplayUploadWizard(string url);

    Task DisplayModifyWizard(string url);
}

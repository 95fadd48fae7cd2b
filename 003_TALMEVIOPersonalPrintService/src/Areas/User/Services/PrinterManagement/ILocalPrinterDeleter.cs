/*
 * Deletes a local VPSX printer, returning a bool, and raises PrinterDeleted with a
 * PrinterDeletedEvent.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

public interface ILocalPrinterDeleter
{
    event EventHandler<PrinterDeletedEvent> PrinterDeleted;
    Task<bool> DeletePrinterAsync(LocalVpsxPrinter printer);
}

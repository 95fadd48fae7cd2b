using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.SNMP;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public static class SnmpPrinterStatusProviderExtensions
{
    public static async Task<JobSubmitResult> GetSnmpStatusAsSubmitResult(this ISnmpPrinterStatusProvider statusProvider, ManagedPrinter p)
    {
        var snmpStatus = await statusProvider.GetSnmpPrinterStatusAsync(p);

        if (!snmpStatus.IsEnabled)
            return new JobSubmitResult(true);

        if (!string.IsNullOrEmpty(snmpStatus.ErrorMessage) || snmpStatus.Status == null)
            return new JobSubmitResult(false, "Error communicating with printer");

        var printerStatus = snmpStatus.Status;

        if (!printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.error_Other))
            return new JobSubmitResult(true);

        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_InputMediaIsEmpty)) return new JobSubmitResult(false, "Out of paper");
        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_InputMediaJam))     return new JobSubmitResult(false, "Paper jam");
        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_OutOfInk))          return new JobSubmitResult(false, "Out of ink/toner");
        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_OutOfPaper))         return new JobSubmitResult(false, "Tray missing");
        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_OutputMediaIsFull))  return new JobSubmitResult(false, "Output tray full");
        if (printerStatus.ErrorsDetected.HasFlag(SNMP_PrinterErrorsDetected.printer_OutputMediaLeftOpen)) return new JobSubmitResult(false, "Cover open");

        return new JobSubmitResult(false, "Printer stopped");
    }
}

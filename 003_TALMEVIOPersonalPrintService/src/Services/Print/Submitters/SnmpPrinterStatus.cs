/*
 * Holds an SNMP printer status together with an enabled flag and an error message string, all as
 * settable properties.
 */
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using Microsoft.Extensions.Options;
using TALMEVIO.SNMP;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    public class SnmpPrinterStatus
    {
        public bool IsEnabled { get; set; }
        public SNMP_PrinterStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}

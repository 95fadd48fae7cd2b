/*
 * Lists local VPSX printer mappings and adds printers by IPP URL. Callers can follow an add by
 * polling the TryGet methods, keyed by that URL, or by subscribing to InstallStatusChanged and
 * InstallLogEvent.
 */
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    public interface ILocalVpsxPrinterMappingSource
    {
        Task<IEnumerable<LocalVpsxPrinterMapping>> GetLocalVpsxPrinterMappingsAsync();
        /// <summary>
        /// makeDefault defaults to false and register defaults to true.
        /// </summary>
        Task<bool> AddPrinterAsync(string ippUrl, bool makeDefault = false, bool register = true);
        bool TryGetCurrentAddStatus(string ippUrl,out PrinterAddStatusEvent e);
        event EventHandler<PrinterAddStatusEvent> InstallStatusChanged;
        /// <summary>
        /// Passes out both the log text and a line number.
        /// </summary>
        bool TryGetCurrentLog(string ippUrl, out string log, out int lineNumber);
        event EventHandler<PrinterInstallLogEvent> InstallLogEvent;
    }
}

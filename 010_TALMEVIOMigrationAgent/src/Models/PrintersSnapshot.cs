/*
 * Captures one printer scan for a workstation user, holding the printer inventory plus a side
 * table of PDM printers. The constructor stamps the scan time and derives the print-server flag
 * from the client mode, then callers fill Printers through the add methods. ToString renders
 * identity fields and one CSV row per printer.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.VPSX.PDM;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using TALMEVIO.Migration.Agent.Extensions;

namespace TALMEVIO.Migration.Agent.Models
{
    /// <summary>
    /// Marks the type Windows-only, so platform analyzers warn when it is used from code not
    /// guarded for Windows.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class PrintersSnapshot : WorkstationSnapshot
    {
        public PrintersSnapshot(WorkstationUser workstationUser, ClientMode mode)
        {
            WorkstationUser = workstationUser;
            // Only PrintServer sets the flag; Workstation and Unknown both give false.
            IsPrintServer = mode == ClientMode.PrintServer;
            // Stored in UTC, so ToString shows UTC, not local time.
            ScanTimestamp = DateTime.UtcNow;
            Printers = new List<WindowsPrinter>();
            PdmPrinters = new ConcurrentDictionary<string, PdmPrinter>();
        }

        public void AddPrinter(WindowsPrinter printer)
        {
            this.Printers.Add(printer);
        }

        public void AddPrinterRange(IEnumerable<WindowsPrinter> printers)
        {
            foreach(var printer in printers)
            {
                this.Printers.Add(printer);
            }
        }
        
        /// <summary>
        /// Kept out of Newtonsoft JSON output, so PDM printers are not sent with the serialized
        /// snapshot.
        /// </summary>
        [JsonIgnore]
        public ConcurrentDictionary<string, PdmPrinter> PdmPrinters { get; }


        public override string ToString()
        {
            var newline = Environment.NewLine;
            // Each printer becomes one CSV row ending in a newline; with no printers this is an
            // empty string.
            var allprintsters = Printers.Aggregate("", (current, printer) => current + printer.ToConsoleString() + newline);
            
            // Requires WorkstationUser and its Workstation and User to be non-null, or this throws
            // NullReferenceException.
            var snapshotString = "MachineDomainName: " +this.WorkstationUser.Workstation.Domain + newline+
                                 "MachineName: " + this.WorkstationUser.Workstation.Name + newline+
                                 "UserDomainName: " +this.WorkstationUser.User.Domain + newline+
                                 "Username: " + this.WorkstationUser.User.Name + newline+
                                 "UserPrincipalName: " + this.WorkstationUser.User.UserPrincipal + newline +
                                 $"ScanTimestamp: {this.ScanTimestamp}" + newline +
                                 "Printers: " + newline +allprintsters;

            return snapshotString;
        }
    }
}

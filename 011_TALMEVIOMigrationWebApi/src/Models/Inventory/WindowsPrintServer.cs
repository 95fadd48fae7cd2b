/*
 * Models a Windows print server in the inventory, with CSV-mapped name fields and the times its
 * printers and drivers were last scanned. Update copies the names from another instance and resets
 * both scan times when either name differs.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WindowsPrintServer
  {
    [CsvField(isRequiredForExport: true, headerName: "ID")]
    public long Id { get; set; }

    [CaseInsensitive]
    [CsvField(isRequiredForExport: true, isRequiredForImport: true)]
    public string MachineDomainName { get; set; }

    [CaseInsensitive]
    [CsvField(isRequiredForExport: true, isRequiredForImport: true)]
    public string MachineName { get; set; }
    public bool IsDeleted { get; set; }
    public DateTimeOffset? PrintersLastScanned { get; set; }
    public DateTimeOffset? DriversLastScanned { get; set; }
    public virtual ICollection<WindowsPrinter> Printers { get; set; }

    public void Update(WindowsPrintServer other)
    {
      // This call does not update 'IsDeleted'

      bool changed = false;
      // String != is ordinal and case-sensitive, so changing MachineName from "PS1" to "ps1"
      // counts as a change and clears both scan times.
      if (MachineDomainName != other.MachineDomainName)
      {
        changed = true;
        MachineDomainName = other.MachineDomainName;
      }

      if (MachineName != other.MachineName)
      {
        changed = true;
        MachineName = other.MachineName;
      }

      // Both timestamps go back to null, which marks the server as not yet scanned; Id and
      // Printers are never touched here.
      if (changed)
      {
        PrintersLastScanned = null;
        DriversLastScanned = null;
      }
    }
  }
}

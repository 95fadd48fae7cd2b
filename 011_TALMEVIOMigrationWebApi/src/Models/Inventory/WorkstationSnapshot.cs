/*
 * Stores one scan for a workstation user: the client result, the agent version, when the scan ran,
 * whether the machine is a print server, and the printers found.
 */
using TALMEVIO.Migration.WebApi.Models.Agent;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WorkstationSnapshot
  {
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
    public ClientResult ClientResult { get; set; }
    public bool IsPrintServer { get; set; }

    public virtual WorkstationUser WorkstationUser { get; set; }
    /// <summary>
    /// Foreign key value that goes with the WorkstationUser navigation above.
    /// </summary>
    public virtual long WorkstationUserId { get; set; }

    public string MigrationAgentVersion { get; set; }

    public DateTimeOffset ScanTimestamp { get; set; }

    public ICollection<WindowsPrinter> Printers { get; set; }
  }
}

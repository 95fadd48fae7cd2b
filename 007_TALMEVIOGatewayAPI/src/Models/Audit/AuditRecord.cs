using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Net.Sockets;
using System.Net.Http;

namespace TALMEVIO.Gateway.API.Models.Audit
{
    /// <summary>
    /// Enumeration of possible audit entry types.
    /// </summary>
    /// <remarks>
    /// This enumeration MUST remain in agreement with the comparable EngWin1 server enumeration.
    /// </remarks>

    public enum AuditRecordType
    {
        /// <summary>
        /// A Windows event was recorded.
        /// </summary>
        WIN1 = 0,

        /// <summary>
        /// VPSX job executed at a printer
        /// </summary>
        VPSX1 = 1,

        /// <summary>
        /// VPSX device was deleted
        /// </summary>
        VPSX2 = 2,

        /// <summary>
        /// VPSX device scan to email
        /// </summary>
        VPSX3 = 3,

        /// <summary>
        /// VPSX device added
        /// </summary>
        VPSX6 = 4,

        /// <summary>
        /// GTWY1 MFP event with scan to email
        /// </summary>
        GTWY1 = 5,
    }

    /// <summary>
    /// Enumeration of possible MFP gateway operations.
    /// </summary>
    public enum Gtwy1Operation
    {
        /// <summary>
        /// Print operation.
        /// </summary>
        Print,

        /// <summary>
        /// Copy operation
        /// </summary>
        Copy,

        /// <summary>
        /// Scan operation.
        /// </summary>
        Scan,

        /// <summary>
        /// Fax operation.
        /// </summary>
        Fax
    } 

    /// <summary>
    /// Audit record of a print job printed through a local printer.
    /// </summary>
    public class AuditRecord
    {
        /// <summary>
        /// Name of the file the record is stored under
        /// </summary>
        public string RecordFilename { get; set; }

        /// <summary>
        /// Printer the job was printed on
        /// </summary>
        public string Printer { get; set; }

        /// <summary>
        /// Document name
        /// </summary>
        public string Document { get; set; }

        /// <summary>
        /// Number of pages of the document
        /// </summary>
        public int Pages { get; set; }

        /// <summary>
        /// Number of copies
        /// </summary>
        public int Copies { get; set; }

        /// <summary>
        /// Whether the job was printed in color
        /// </summary>
        public bool IsColor { get; set; }

        /// <summary>
        /// Whether the job was printed duplex
        /// </summary>
        public bool IsDuplex { get; set; }

        /// <summary>
        /// Number of pages printed, copies included
        /// </summary>
        public int PagesPrinted { get; set; }

        /// <summary>
        /// Paper size
        /// </summary>
        public string PaperSize { get; set; }

        /// <summary>
        /// Size of the job in bytes
        /// </summary>
        public int SizeInBytes { get; set; }

        /// <summary>
        /// Time the job was created
        /// </summary>
        public DateTimeOffset CreatedTime { get; set; }

        /// <summary>
        /// Time the job was printed
        /// </summary>
        public DateTimeOffset PrintedTime { get; set; }

        /// <summary>
        /// Spooler job id
        /// </summary>
        public int JobId { get; set; }

        /// <summary>
        /// Owner of the job
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Host the job was printed from
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// Print server
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Printer port
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Job comment
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Printer driver
        /// </summary>
        public string Driver { get; set; }

        /// <summary>
        /// Printer location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// VPSX server the printer belongs to
        /// </summary>
        public string VpsxServer { get; set; }

        /// <summary>
        /// VPSX name of the printer
        /// </summary>
        public string VpsxPrinter { get; set; }
    }
}

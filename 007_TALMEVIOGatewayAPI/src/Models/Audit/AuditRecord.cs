using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using TALMEVIO.Common.Serialization;
using TALMEVIO.Common.Models;
using TALMEVIO.Common.Models.Validation;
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
}

using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.Audit
{
    /// <summary>
    /// A batch of audit records uploaded by one host.
    /// </summary>
    /// <typeparam name="T">Audit record type.</typeparam>
    public class AuditUploadRequest<T>
    {
        /// <summary>
        /// Host the records come from
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// The records
        /// </summary>
        public List<T> Records { get; set; } = new List<T>();
    }
}

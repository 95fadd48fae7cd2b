using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.Gateway.API.Models.Audit;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit {
    /// <summary>
    /// Manages, as a cache, audit trail records
    /// </summary>
    public interface IAuditRecordRepository
    {
        /// <summary>
        /// Retrieves all audit records.
        /// </summary>
        /// <returns>Every record of the audit trail, cached or not</returns>
        Task<IEnumerable<AuditRecord>> GetAllAsync();


        /// <summary>
        /// Retrieves specific audit record
        /// </summary>
        /// <param name="id">The id of the record to retrieve</param>
        /// <returns>The audit record found, or null if no matching record exists</returns>
        Task<AuditRecord?> GetByIdAsync(string id);

        /// <summary>
        /// Adds or updates the specified audit record to the backing store
        /// </summary>
        /// <param name="obj">The audit record to add or update to the cache</param>
        /// <returns>The added or updated audit record</returns>
        Task<AuditRecord> AddOrUpdateAsync(AuditRecord obj);

        /// <summary>
        /// Deletes the specified audit record from the backing object cache
        /// </summary>
        /// <param name="obj">The object to delete</param>
        /// <param name="retainInCache">Whether or not the record should be <em>retained</em> in the cache for subsequent
        /// status updates (i.e. record that something was deleted), of <c>false</c> to delete from
        /// the cache in-full.</param>
        Task<AuditRecord?> DeleteAsync(AuditRecord obj, bool retainInCache = false);

        /// <summary>
        /// Retrieves the disk path corresponding to where this record will reside on disk; this is
        /// useful to <see cref="AuditTrail"/> because it'll be writing a completely opaque/isolated
        /// attachment per record, which it then needs to reference.
        /// </summary>
        /// <param name="id">The id of the audit record</param>
        string GetAuditRecordFilePath(string id);
    }
}

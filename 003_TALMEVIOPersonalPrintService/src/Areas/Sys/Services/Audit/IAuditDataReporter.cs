using TALMEVIO.Gateway.API.Client;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Models;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using Microsoft.Extensions.Configuration;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.OIDC;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit {
    /// <summary>
    ///     Audits an event reported to it; allows backing stores to be pluggable for how
    ///     audits are actually recorded & whether it's done directly to the Gateway or uses some
    ///     kind of intermediate step (e.g. database) as a queue for later upload.
    /// </summary>
    public interface IAuditDataReporter {
        /// <summary>
        /// The gateway audit client this reporter sends through.
        /// </summary>
        AuditClient Client { get; }

        /// <summary>
        ///     Audits the specified collection of audit records/events
        /// </summary>
        /// <param name="immediateMode">configuration setting value</param>
        /// <returns>whether there was an error auditing the event(s)</returns>
        Task<bool> ReportAuditDataAsync(bool immediateMode);

        /// <summary>
        /// Sends one record straight away instead of going through the queued batch path. The
        /// result reports success.
        /// </summary>
        Task<bool> ReportAuditRecordImmediateAsync(AuditRecord record);
    }
}

/*
 * Picks the registered audit data reporter whose Client matches the client the validator reports,
 * or returns null when that check fails or no registered reporter matches.
 */
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Validators;

using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    public class AuditReporterLocator : IAuditReporterLocator
    {
        public AuditReporterLocator(IEnumerable<IAuditDataReporter> reporters, IAuditValidator validator)
        {
            _reporters = reporters;
            _validator = validator;
        }

        public IAuditDataReporter? GetReporter()
        {
            if (!_validator.ValidateAuditClient(out var client, AuditClient.None).IsValid)
                return null;

            // AddAudit registers one reporter per platform, so this yields null when the
            // configured client differs from that reporter's client.
            return _reporters.FirstOrDefault(r => r.Client == client);
        }

        private readonly IEnumerable<IAuditDataReporter> _reporters;
        private readonly IAuditValidator _validator;
    }
}

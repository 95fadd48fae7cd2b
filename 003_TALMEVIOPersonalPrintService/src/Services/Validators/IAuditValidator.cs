/*
 * Validates audit settings one at a time. Each method returns an AuditValidationResult and passes
 * the checked value back through an out parameter.
 */
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using System;

namespace TALMEVIO.PersonalPrint.Service.Services.Validators
{
    public interface IAuditValidator
    {
        /// <summary>
        /// requestedClient defaults to AuditClient.None, which has value 2, not the zero default.
        /// </summary>
        AuditValidationResult ValidateAuditClient(out AuditClient client, AuditClient requestedClient = AuditClient.None);
        AuditValidationResult ValidateIsEnabled(out bool enabled);
        AuditValidationResult ValidateGateway(out string url);
        AuditValidationResult ValidateInterval(out TimeSpan interval);
        AuditValidationResult ValidateEndOnDate(out DateTime date);
        AuditValidationResult ValidateExpire(out int hours);
        AuditValidationResult ValidatePurge(out int hours);
        AuditValidationResult ValidateHost(out string host);
    }
}

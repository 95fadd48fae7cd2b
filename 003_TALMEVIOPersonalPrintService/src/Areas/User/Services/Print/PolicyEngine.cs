/*
 * Applies active policy rules to a managed print job, using policy data from a shared cache and
 * settings read fresh on each call. ApplyPolicyRulesAsync stops early when policies are off in
 * config or for the printer, or when no policy data loads. Otherwise it drops force actions the
 * job already meets, stores the serializable result on the job and, if enabled, attaches
 * cost-model prices.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using TALMEVIO.Policy.Rules;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public class PolicyEngine : IPolicyEngine
{
    private readonly IPolicyCache _cache;
    private readonly IOptionsMonitor<PolicyConfigModel> _config;
    private readonly ILogger<PolicyEngine> _logger;
    public PolicyEngine(IPolicyCache cache, IOptionsMonitor<PolicyConfigModel> config, ILogger<PolicyEngine> logger)
    {
        _cache = cache;
        _config = config;
        _logger = logger;
    }

    public async Task ApplyPolicyRulesAsync(ManagedJob job)
    {
        // CurrentValue is read on every call, so a configuration change applies to the next job; a
        // null value falls back to a default model.
        var config = _config.CurrentValue ?? new PolicyConfigModel();

        if (config.IsEnabled == false || job.Printer.EnforcePolicy == false)
        {
            return;
        } 

        _logger.LogDebug("Printer configured to enforce policies, checking for applicable policy rules");

        PolicyData? policyData = null;

        // A cache failure is logged rather than thrown, so the job still prints and goes to the
        // null-data branch below.
        try
        {
            policyData = await _cache.GetPolicyDataAsync();
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve policy data");
        }

        if (policyData?.Policies == null)
        {
            _logger.LogWarning("Print job will print without any policies being applied");
            return;
        }

        if (policyData.Policies.Count > 0)
        {
            _logger.WithProperty("policies", policyData.Policies.Select(p => p.Name).ToArray()).LogDebug("Found that one or more policies apply");

            // Only active policies become rules; a null rule list or a null Apply result leaves
            // the job unchanged.
            var rl = policyData.Policies.Where(r => r.Active).ToRuleList();

            var applied = rl?.Apply(job);

            // No policies apply
            if (applied is null)
            {
                return;
            }

            // This runs before serialising, so the stored rules carry no force action the job
            // already meets.
            DisableUnnecessaryActions(applied.Actions, job);

            job.PolicyAppliedRules = applied.ToSerializable();

            // Costs are looked up by the job's driver and paper size; a missing entry leaves that
            // cost null.
            if (config.IsCostModelEnabled == true)
            {
                var costModel = policyData.CostModel.ToCostProfile();

                job.CostCurrency = costModel.Currency;
                job.ConsumableCosts = costModel.GetConsumableCostsForPrinterType(job.Driver)?.ToSerializable();
                job.PaperSizeCosts = costModel.GetPaperCostsForPaperSize(job.PaperSize)?.ToSerializable();
            }
        }
        else
        {
            _logger.LogDebug("No applicable policy rules found.");
        }
    }

    /// <summary>
    /// Changes the rule actions in place: for example, a job with IsColor false and ForceMonochrome
    /// enabled ends with ForceMonochrome disabled.
    /// </summary>
    private void DisableUnnecessaryActions(Policy.Rules.RuleActions actions, ManagedJob job)
    {
        if (actions.ForceMonochrome.Enabled && !job.IsColor)
        {
            _logger.LogInformation("Disabling ForceMonochrome action for job that is already monochrome");
            actions.ForceMonochrome.Enabled = false;
        }
        if (actions.ForceDuplex.Enabled && job.IsDuplex)
        {
            _logger.LogInformation("Disabling ForceDuplex action for job that is already duplex");
            actions.ForceDuplex.Enabled = false;
        }
        if (actions.ForceEconomode.Enabled && job.IsEconomode)
        {
            _logger.LogInformation("Disabling ForceEconomode action for job that is already economode");
            actions.ForceEconomode.Enabled = false;
        }
    }
}

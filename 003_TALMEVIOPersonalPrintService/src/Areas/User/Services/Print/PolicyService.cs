using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using TALMEVIO.Policy.Enforcer;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

// This printer service is in charge of governing policies along the way
internal class PolicyService : IPolicyService
{
    
    private readonly ISystemServiceIpc _system;
    private readonly IPolicyEngine _engine;
    private readonly ILogger<PolicyService> _logger;
    public PolicyService(ISystemServiceIpc system, IPolicyEngine engine, ILogger<PolicyService> logger)
    {
        _system = system;
        _engine = engine;
        _logger = logger;
    }

    /// <summary>
    /// The popup is needed when printing is blocked or when an applied action can be overridden by
    /// the user.
    /// </summary>
    public bool IsPopupNeeded(ManagedJob job)
    {
        if (job.Printer.EnforcePolicy == false)
        {
            return false;
        }

        if (job.PolicyAppliedRules?.Actions == null)
        {
            return false;
        }
        var actions = job.PolicyAppliedRules.Actions;

        // If policies have been applied to this job then we only need to show the popup if an option is modifiable 
        // by the user
        if ((actions.DoNotPrint?.Value ?? false) == true || 
           ((actions.Monochrome?.Value ?? false) == true && actions.Monochrome.UserCanOverride) ||
           ((actions.Duplex?.Value ?? false) == true && actions.Duplex.UserCanOverride) ||
           ((actions.Economode?.Value ?? false) == true && actions.Economode.UserCanOverride) ||
           ((actions.Divert?.Value ?? false) == true && actions.Divert.UserCanOverride))
        { 
            return true;
        }

        return false;
    }

    public Task ApplyPoliciesAsync(ManagedJob job)
    {
        return _engine.ApplyPolicyRulesAsync(job);
    }

    /// <summary>
    /// Builds flags only for changes the job does not already have, then rewrites the file once
    /// with all of them.
    /// </summary>
    public async Task EnforcePolicyAsync(ManagedJob job)
    {
        var actions = job.PolicyAppliedRules?.Actions;

        if (actions == null)
        {
            return;
        }

        var opts = EnforcementOption.None;

        // Check for color first
        if (actions.Monochrome?.Value == true)
        {
            if (job.IsColor == false)
            {
                // Job was already not color so nothing to do
                _logger.LogDebug("Job is already monochrome - No changes needed for Monochrome option");
            }
            else
            {
                opts |= EnforcementOption.PrintAsMonochrome;
                _logger.LogDebug("Monochrome will be enforced");
            }
        }

        if (actions.Duplex?.Value == true)
        {
            if (job.IsDuplex == true)
            {
                // Job was already duplex so nothing to do
                _logger.LogDebug("Job is already duplex - No changes needed for Duplex option");
            }
            else
            {
                opts |= EnforcementOption.PrintAsDuplex;
                _logger.LogDebug("Duplex will be enforced");
            }
        }

        if (actions.Economode?.Value == true)
        {
            if (job.IsEconomode == true)
            {
                // Job was already economode
                _logger.LogDebug("Job is already economode - No changes needed for Economode option");
            }
            else
            {
                opts |= EnforcementOption.PrintAsEconomode;
                _logger.LogDebug("Economode will be enforced");
            }
        }

        // Nothing to enforce, return
        if (opts == EnforcementOption.None)
        {
            _logger.LogInformation("No policies need to be enforced");
            return;
        }

        PolicyPrinterCommands commands;
        PolicyEnforcer? enforcer;

        // Every failure from here on leaves the job printing as submitted rather than stopping it.
        try
        {
            // Request printer commands from System Service
            commands = await _system.GetPolicyCommandsAsync();
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve policy commands, so printing job as-is");
            return;
        }

        try
        {
            enforcer = new PolicyEnforcer(commands.ToPolicyCommands());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to initialize policy enforcer object, so printing job as-is");
            return;
        }
        
        try
        {
            // Set FilePath to original for this operation only
            // We don't do this during setting of the PDL so that we can intercept
            // and replace with freshly copied file before any operations
            job.PDLMetadata!.FilePath = (job.InfileCopy ?? job.Infile)!;

            // Enforce policies and create new file
            job.TempFile = job.PDLMetadata!.FilePath + ".tmp";

            enforcer.Enforce(job, job.PDLMetadata, opts, job.TempFile);

            // Update job properties as needed, and update output file to engine

            // Update the job options
            if (opts.HasFlag(EnforcementOption.PrintAsDuplex))
            {
                job.IsDuplex = true;
            }
            if (opts.HasFlag(EnforcementOption.PrintAsMonochrome))
            {
                job.IsColor = false;
            }
            if (opts.HasFlag(EnforcementOption.PrintAsEconomode))
            {
                job.IsEconomode = true;
            }

            job.FileSize = new FileInfo(job.TempFile).Length; // Update file size in case we added pages
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "Policy enforcement failed, so printing job as-is");

            // Clean up temp file if it exists
            if (job.TempFile != null)
            {
                if (File.Exists(job.TempFile))
                {
                    try
                    {
                        File.Delete(job.TempFile);
                    }
                    catch (Exception e)
                    {
                        _logger.WithProperty("tempFile", job.TempFile).LogError(e, "Failed to delete job temporary file");
                    }
                }
                // Clearing TempFile means the original file is printed and unregistering will not
                // try to delete it.
                job.TempFile = null;
            }
        }
    }
    
}

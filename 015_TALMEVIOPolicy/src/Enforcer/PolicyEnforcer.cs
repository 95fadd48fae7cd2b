using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.PDL;
using System;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Enforcer
{
  /// <summary>
  /// Class for enforcing TALMEVIO print policies on a given print session file.
  /// </summary>
  public class PolicyEnforcer
  {
    /// <summary>
    /// The policy commands configuration to use when enforcing a policy.
    /// </summary>
    private PolicyCommands _config;

    /// <summary>
    /// A map to use when replacing escape sequences in text with the desired value.
    /// </summary>
    private Dictionary<string, EscapeSequence> _escapeMap;

    /// <summary>
    /// Initializes a new instance of this class that will read its policy definitions from the
    /// provided config_ parameter.
    /// </summary>
    /// <param name="config_">The policy commands configuration to use when enforcing policies.</param>
    /// <exception cref="ArgumentNullException">Thrown in the event that the given config_ is not valid.</exception>
    public PolicyEnforcer(PolicyCommands config_)
    {
      // Reject a missing configuration here so every method can rely on it.
      _config = config_ ?? throw new ArgumentNullException(nameof(config_), "A valid policy commands configuration must be provided.");
      InitializeFromConfig();
    }

    /// <summary>
    /// Prepares this enforcement instance based on the configuration that was provided
    /// in the constructor.
    /// </summary>
    private void InitializeFromConfig() 
    {
      _escapeMap = new Dictionary<string, EscapeSequence>();
      foreach (EscapeSequence esc in _config.EscapeSequences)
      {
        // A repeated alias overwrites the earlier entry, so the last definition wins.
        _escapeMap[esc.Alias] = esc;
      }

      // Preparation receives the finished map, so all aliases must be registered first.
      _config.Prepare(_escapeMap);
    }

    /// <summary>
    /// Returns a modified version of the input string after replacing any escape sequences
    /// that are present in the configuration.
    /// </summary>
    /// <param name="val_">The string in which to replace escape sequences.</param>
    /// <returns>The input string with its escape sequences replaced.</returns>
    public string ReplaceEscapeSequences(string val_)
    {
      return PolicyCommands.ReplaceEscapeSequences(_escapeMap, val_);
    }

    /// <summary>
    /// Trims a list of requested options into options that are actually applicable to the job.
    /// The given options parameter (options_) may specify
    /// any/all of the enforcement options that an TALMEVIO driver makes available, but not all of these options
    /// are appropriate based on the attributes of the print job vs the desired policy. 
    /// 
    /// This method will return a new EnforcementOption constant with all options set that are relevant to the
    /// print job based on its attributes and the user preferences.
    /// 
    /// For example - Duplex enforcement may be explicity specified, but if the print job is already duplex,
    /// it is irrelevant to add or remove enforcement commands, so those options will not be set
    /// in the returned EnforcementOption.
    /// 
    /// Another example - If the print job is color and there is policy to disable color printing, the
    /// monochrome option will be returned by this method.
    /// </summary>
    /// <param name="opts_">The options that the user has selected in the driver's print dialog.</param>
    /// <param name="jobIsDuplex_">True if the job has already been determined to be duplex, false otherwise.</param>
    /// <param name="jobIsColor_">True if the job has already been determined to be color, false otherwise</param>
    /// <param name="jobIsEconomode_">True if the job has already been determined to be economode, false otherwise</param>
    /// <returns>An EnforcementOption constant of all relevant options.</returns>
    public EnforcementOption DisableUnnecessaryOptions(EnforcementOption opts_, bool jobIsDuplex_, bool jobIsColor_, bool jobIsEconomode_)
    {
      EnforcementOption ret = EnforcementOption.None;

      // Each option is kept only when it would change the job; for example, Duplex on a duplex job
      // is dropped.
      if (opts_.HasFlag(EnforcementOption.Duplex))
      {
        // Only enforce duplex policy if the job is still simplex
        //  - If duplex policies are set, all jobs will be set to duplex because
        //      no policy is available to set duplex off.
        if (jobIsDuplex_)
        {
          Log.Debug("Job is already duplex - No changes needed for Duplex option");
        }
        else
        {
          ret |= EnforcementOption.Duplex;
          Log.Debug("Duplexing will be enforced");
        }
      }

      if (opts_.HasFlag(EnforcementOption.Monochrome))
      {
        // Only enforce monochrome policy if job is color
        if (!jobIsColor_)
        {
          Log.Debug("Job is already monochrome - No changes needed for Monochrome option");
        }
        else
        {
          ret |= EnforcementOption.Monochrome;
          Log.Debug("Monochrome will be enforced");
        }
      }

      if (opts_.HasFlag(EnforcementOption.Economode))
      {
        // Only enforce economode if job is not economode
        if (jobIsEconomode_)
        {
          Log.Debug("Job is already economode - No changes needed for Economode option");
        }
        else
        {
          ret |= EnforcementOption.Economode;
          Log.Debug("Economode will be enforced");
        }
      }

      return ret;
    }

    /// <summary>
    /// Enforces desired policies on the print file object, with additional options that are
    /// provided as an enum flags object indicating tasks that the user desired.
    /// </summary>
    /// <param name="jobMetadata">The print session file metadata.</param>
    /// <param name="pdlMetadata">The print file metadata.</param>
    /// <param name="opts_">The tasks that the user wishes to perform.</param>
    /// <param name="outfile_">The location where the print stream with enforced policies and tasks will be written.</param>
    public void Enforce(IJobMetadata jobMetadata, PDLMetadata pdlMetadata, EnforcementOption opts_, string outfile_)
    {
      if (jobMetadata == null)
      {
        throw new ArgumentNullException(nameof(jobMetadata), "Job metadata cannot be null");
      }

      if (pdlMetadata == null)
      { 
        throw new ArgumentNullException(nameof(pdlMetadata), "Print file PDL metadata cannot be null");
      }

      if (string.IsNullOrEmpty(outfile_))
      {
        throw new ArgumentException("Output file cannot be null or empty");
      }

      // Optimization: If there's nothing to enforce, then we don't need
      //  to stream through the file, we can simply copy it.
      if (opts_ == EnforcementOption.None)
      {
        Log.Debug("No options to enforce - Performing simply copy from "
          + pdlMetadata.FilePath + " to " + outfile_);
        // File.Copy throws if the output file already exists.
        System.IO.File.Copy(pdlMetadata.FilePath, outfile_);
        return;
      }

      Log.Debug("Enforcing polices - Input = " + pdlMetadata.FilePath
        + ", Output = " + outfile_);

      var cmds = new PolicyCommands.MatchingCommands();

      // First, get our enforcer instance based on the PDL type
      Log.Debug($"Retrieving enforcer for PDL type: {pdlMetadata.PDLType}");
      // Unknown PDL types fall back to a copy-only enforcer.
      IEnforcer enforcer = GetEnforcer(pdlMetadata.PDLType);

      // Second, see if we need commands for our enforcer
      if (enforcer.NeedsCommands())
      {
        // Commands stay empty when the enforcer reports it does not need them.
        cmds = _config.GetMatchingCommands(jobMetadata, opts_);
      }

      // Third, see if this is a PJL capable enforcer - If so, prepare
      //  its PJL - This will set the PJL member
      if (enforcer is PJLCapableEnforcer pjlEnforcer)
      {
        bool isPrinterPJLCapable = _config.IsPrinterPJLCapable(jobMetadata);
        // Must run before Enforce, which writes the PJL text prepared here.
        pjlEnforcer.PreparePJL(pdlMetadata, cmds.PJLCommands, isPrinterPJLCapable);
      }

      // Finally, enforce commands
      enforcer.Enforce(pdlMetadata, outfile_, opts_, cmds.PDLCommands);
    }

    /// <summary>
    /// Factory method to get an enforcer that is capable of enforcing commands on
    /// files of the provided PDL type.
    /// </summary>
    /// <param name="pdl_">The PDL type to retrieve an enforcer for.</param>
    /// <returns>An instance of IEnforcer that is capable of enforcing commands on print jobs of the provided PDL type.</returns>
    private static IEnforcer GetEnforcer(PDLType pdl_)
    {
      switch (pdl_)
      {
        case PDLType.PCL:
          return new PCLEnforcer();
        case PDLType.PCL6:
          return new PCL6Enforcer();
        case PDLType.PS:
          return new PostScriptEnforcer();
        case PDLType.XFF:
          return new XffEnforcer();
      }
      // Any type not listed above, including unknown ones, is copied without enforcement.
      return new SimpleCopyEnforcer();
    }
  }
}

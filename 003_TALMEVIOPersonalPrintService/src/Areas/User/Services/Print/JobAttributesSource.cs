/*
 * Builds the VPSX attribute map for a managed print job. It collects variables from job
 * properties, configured PJL header fields and Windows registry values, then lets the owner lookup
 * add or replace variables. It then seeds FILENAME and OWNER, applies configured attributes whose
 * values may contain $(NAME) tokens, and for personal-queue printers adds DELEGATE, QTIME and
 * RETAIN entries from the user's settings. Each step writes by key, so a later step can overwrite
 * what an earlier one set.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Options;
using System.Text.RegularExpressions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public class JobAttributesSource : IJobAttributesSource
{
	/// <summary>
	/// Matches tokens such as $(USERNAME) or $(USERNAME[0:3]); group 1 is the name, and the
	/// optional bracket captures two numbers as groups 2 and 3.
	/// </summary>
	private static readonly Regex VariableRegex = new Regex(@"\$\((\w+)(?:\[(\d+):(\d+)\])?\)");

	private IPrintJobOwnerProvider ownerProvider;
	private IPullPrintDelegateService delegateService;
	private IPreferencesService prefsService;
	private IOptionsMonitor<PrintingConfiguration> config;
	private IOptionsMonitor<LoginConfiguration> loginConfig;
	private ILogger<JobAttributesSource> logger;
	private TimeProvider timeProvider;

	public JobAttributesSource(IPrintJobOwnerProvider ownerProvider, IPullPrintDelegateService delegateService, IPreferencesService prefsService, IOptionsMonitor<PrintingConfiguration> config, IOptionsMonitor<LoginConfiguration> loginConfig, ILogger<JobAttributesSource> logger, TimeProvider timeProvider)
	{
		this.ownerProvider = ownerProvider;
		this.delegateService = delegateService;
		this.prefsService = prefsService;
		this.config = config;
		this.loginConfig = loginConfig;
		this.logger = logger;
		this.timeProvider = timeProvider;
	}

	public async Task GetJobAttributesAsync(ManagedJob job)
	{
		// Get all variables for the job, including PJL and registry variables
		Dictionary<string, string> variables = GetVariables(job);

		//Get the job's owner
		LoginIdResult ownerResult = await GetJobOwnerAsync(job, variables);
		// A failed owner lookup ends processing before any attributes are set; the job is marked
		// canceled only when the result says so, and otherwise the method returns silently.
		if (!ownerResult.IsSuccess)
		{
			if (ownerResult.IsCanceled)
			{
				logger.LogWarning("Job canceled while determining job owner");
				job.IsCanceled = true;
			}
			return;
		}
		// The trace runs after the owner lookup, so it includes any variables the owner provider
		// added. FILENAME and OWNER are written before configured attributes, so an attribute with
		// either name overwrites them.
		logger.WithProperty("variables", variables).LogTrace("Determined job variables");

		//Setup the basic attributes and owner before attempting to replace any variables in other attributes
		job.VpsxAttributes = new()
		{
			["FILENAME"] = variables["DOCUMENT"],
			["OWNER"] = ownerResult.LoginId
		};

		//Populate the configured job attributes
		PopulateConfiguredAttributes(job, variables);

		//Populate any delegates
		await PopulateDelegatesAsync(job, ownerResult);
		// A failed delegate lookup does not cancel the job by itself; it only logs and leaves the
		// delegates unset.
		if (job.IsCanceled)
		{
			logger.LogWarning("Job canceled while determining job delegates");
			return;
		}

		//Determine any value for QUEUE and RETAIN from user print preferences
		await PopulateQueueAndRetainTimeAsync(job, ownerResult);

		logger.WithProperty("vpsxAttributes", job.VpsxAttributes).LogDebug("Determined VPSX job attributes");
	}

	private async Task<LoginIdResult> GetJobOwnerAsync(ManagedJob job, IDictionary<string, string> variables)
	{
		LoginIdResult owner = await ownerProvider.GetPrintJobOwnerAsync(job);
		if (!owner.IsSuccess)
		{
			return owner;
		}
		job.Owner = owner.LoginId;
		// Owner variables are merged after the built-in, PJL and registry ones, so any name they
		// share takes the owner's value.
		if (owner.Variables != null)
		{
			foreach (var (key, val) in owner.Variables)
			{
				variables[key] = val;
			}
		}
		return owner;
	}

	private async Task PopulateDelegatesAsync(ManagedJob job, LoginIdResult ownerResult)
	{
		PrintingConfiguration printConfig = config.CurrentValue ?? new();
		LoginConfiguration userLoginConfig = loginConfig.CurrentValue ?? new();
		// Delegates need an identity the user service can resolve: the owner must come from a
		// specified or TALMEVIO login ID, and authentication must go through Director or Gateway.
		var canDetermineUserIdentity =
			(
				ownerResult.Method.Method == LoginIdMethodType.SpecifiedLoginId ||
				ownerResult.Method.Method == LoginIdMethodType.TalmevioLoginId
			) &&
			(
				userLoginConfig.AuthenticationMethod == AuthenticationMethod.Director ||
				userLoginConfig.AuthenticationMethod == AuthenticationMethod.Gateway
			);
		// The printer type check is an exact, case-sensitive match on PERSONALQ; if any gate
		// fails, the job gets no delegates and no prompt.
		if (!printConfig.EnableDelegates ||
			!"PERSONALQ".Equals(job.Printer.PrinterCommType) ||
			!canDetermineUserIdentity)
		{
			return;
		}
		UserDelegateProfile userDelegateConfig;
		// If the preferences can't be read, the error is logged and the job continues without
		// delegates.
		try
		{
			userDelegateConfig = await delegateService.GetPullPrintPreferencesAsync();
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Failed to retrieve pull print preferences for user - Delegates will be disabled!");
			return;
		}
		if (userDelegateConfig.DelegateMode == UserDelegateMode.Never)
		{
			return;
		}
		//Remove any expired ones
		DateTimeOffset now = timeProvider.GetLocalNow();
		// Delegates with no expiration, or with one later than the current local time, are kept;
		// the list is stored on the job even when the user will be prompted.
		job.Delegates = (await delegateService.GetDelegatesAsync())
			.Where(d => { return d.Expiration == null || d.Expiration > now; })
			.ToList();
		// In prompt mode no DELEGATE attribute is set here; in other modes the kept identifiers
		// are joined with spaces, so ID1 and ID2 give "ID1 ID2".
		if (userDelegateConfig.DelegateMode == UserDelegateMode.PromptEachJob)
		{
			job.NeedsDelegatePrompt = true;
		}
		else if (job.Delegates?.Any() == true)
		{
			job.VpsxAttributes["DELEGATE"] = string.Join(' ', job.Delegates.Select(d => { return d.Identifier; }));
			logger.WithProperty("delegates", job.VpsxAttributes["DELEGATE"]).LogDebug("Secure print delegates applied for job");
		}
		else
		{
			logger.LogDebug("No secure print delegates assigned for job");
		}
	}

	private async Task PopulateQueueAndRetainTimeAsync(ManagedJob job, LoginIdResult ownerResult)
	{
		LoginConfiguration userLoginConfig = loginConfig.CurrentValue ?? new();
		// These are the same gates as for delegates except EnableDelegates, so queue and retain
		// times apply whether or not delegates are enabled.
		if (!"PERSONALQ".Equals(job.Printer.PrinterCommType) || 
			(userLoginConfig.AuthenticationMethod != AuthenticationMethod.Director &&
				userLoginConfig.AuthenticationMethod != AuthenticationMethod.Gateway) || 
			(ownerResult.Method.Method != LoginIdMethodType.SpecifiedLoginId &&
				ownerResult.Method.Method != LoginIdMethodType.TalmevioLoginId))
		{
			return;
		}

		try
		{
			UserPrintProfile userPrintConfig = await prefsService.GetPrintPreferencesAsync();

			// Each time is written only when the preferences mark it editable, and it replaces any
			// QTIME or RETAIN from configured attributes; invariant culture keeps locale
			// separators out of the numbers.
			if (userPrintConfig.QueueTimeLimits.IsEditable)
			{
				job.VpsxAttributes["QTIME"] = userPrintConfig.QueueTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				logger.LogDebug("Skipping QTIME value due to non-editable limitation");
			}

			if (userPrintConfig.RetainTimeLimits.IsEditable)
			{
				job.VpsxAttributes["RETAIN"] = userPrintConfig.RetainTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// For this communication type the same retain value is also copied into RETAINF
				// and RETAINS; a null printer just skips the copy.
				if ("TCPIP/LRSQ".Equals(job.Printer?.VpsxCommType))
				{
					job.VpsxAttributes["RETAINF"] = userPrintConfig.RetainTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
					job.VpsxAttributes["RETAINS"] = userPrintConfig.RetainTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			else
			{
				logger.LogDebug("Skipping RETAIN value due to non-editable limitation");
			}
		}
		catch (FeatureNotLicensedException)
		{
			//Not a big deal - we just skip determining queue/retain times
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Failed to retrieve user print preferences, cannot populate QUEUE and RETAIN times per user settings");
		}
	}

	private void PopulateConfiguredAttributes(ManagedJob job, Dictionary<string, string> variables)
	{
		PrintingConfiguration printConfig = config.CurrentValue;
		if (printConfig?.JobAttributes == null)
		{
			return;
		}
		foreach (var configAttr in printConfig.JobAttributes)
		{
			// Each attribute has its own logging scope and try block, so an error in one is logged
			// as a warning and the rest are still applied.
			using (logger.WithProperty("attribute", configAttr.Name).BeginScope())
			{
				try
				{
					string? value;
					// An attribute with conditions takes Value when they hold; when they fail it
					// takes ValueIfNotMet, or is skipped entirely if that is null. An attribute
					// without conditions takes Value as is.
					if (configAttr.ConditionGroup != null && configAttr.ConditionGroup.HasConditions())
					{
						logger.LogTrace("Checking conditions for attribute");
						if (configAttr.ConditionGroup.IsTrue(variables))
						{
							logger.LogTrace("Conditions were met for attribute");
							value = configAttr.Value;
						}
						else
						{
							logger.LogTrace("Conditions were NOT met for attribute");
							if (configAttr.ConditionGroup.ValueIfNotMet != null)
							{
								logger.WithProperty("valueIfNotMet", configAttr.ConditionGroup.ValueIfNotMet)
									.WithProperty("value", configAttr.Value)
									.LogTrace("Using alternative value because condition was not met");
								value = configAttr.ConditionGroup.ValueIfNotMet;
							}
							else
							{
								logger.LogTrace("Attribute will not be set");
								continue;
							}
						}
					}
					else
					{
						value = configAttr.Value;
					}
					if (value != null)
					{
						value = ReplaceVariables(value, variables);
					}
					// Tokens are replaced only in non-null values. IgnoreIfEmpty must be
					// explicitly true; when it is unset or false, a null or empty value is still
					// written under the attribute's name.
					if (string.IsNullOrEmpty(value) && configAttr.IgnoreIfEmpty.HasValue && configAttr.IgnoreIfEmpty.Value)
					{
						logger.LogDebug("Ignoring attribute due to empty value");
						continue;
					}
					job.VpsxAttributes[configAttr.Name] = value;
				}
				catch (Exception ex)
				{
					logger.LogWarning(ex, "Error determining value for job attribute");
				}
			}
		}
	}

	/// <summary>
	/// Gathers known job variables usable within configured job attributes.
	/// </summary>
	private Dictionary<string, string> GetVariables(ManagedJob job)
	{
		// Keys are upper case so they match upper-cased tokens, numbers use invariant culture, and
		// flags become Y or N; for example, a duplex mono job gives DUPLEX=Y and COLOR=N.
		Dictionary<string, string> ret = new()
		{
			["JOBID"] = job.OSJobId.ToString(System.Globalization.CultureInfo.InvariantCulture),
			["PRINTER"] = job.GetTargetPrinterName(),
			["IPPURL"] = job.GetTargetIppUrl(),
			["DOCUMENT"] = job.Document,
			["USERNAME"] = job.UserName,
			["DOMAINUSER"] = job.DomainUser,
			["USERPRINCIPAL"] = job.UserPrincipal,
			["PORT"] = job.Printer.LocalPortName,
			["DRIVER"] = job.Driver,
			["COPIES"] = job.Copies.ToString(System.Globalization.CultureInfo.InvariantCulture),
			["DUPLEX"] = job.IsDuplex ? "Y" : "N",
			["COLOR"] = job.IsColor ? "Y" : "N",
			["ECONOMODE"] = job.IsEconomode ? "Y" : "N",
			["BYTES"] = job.FileSize.ToString(System.Globalization.CultureInfo.InvariantCulture),
			["PAGES"] = job.Pages.ToString(System.Globalization.CultureInfo.InvariantCulture),
			["DATATYPE"] = job.DataType,
			["COMMENT"] = job.Comment,
			["LOCATION"] = job.Location,
			["TOTALPAGES"] = job.TotalPages.ToString(System.Globalization.CultureInfo.InvariantCulture),
			["PAPERSIZE"] = job.PaperSize,
			["SESSIONID"] = job.SessionId,
			["HOST"] = Environment.MachineName,
			["DAYOFWEEK"] = job.DayOfWeek.ToString(),
			["TIMEOFDAY"] = job.TimeOfDay.ToString(System.Globalization.CultureInfo.InvariantCulture)
		};

		//Extract PJL variables
		PrintingConfiguration printConfig = config.CurrentValue ?? new();
		// PJL variables are read only when some are configured and the job has a non-empty PJL
		// header; each is initialized before extraction, and a name that matches a built-in key
		// replaces it.
		if (printConfig.PjlVariables.Count > 0)
		{
			if (!string.IsNullOrEmpty(job.PDLMetadata?.PJLHeader))
			{
				foreach (var pjlVar in printConfig.PjlVariables)
				{
					pjlVar.Init(logger);
					ret[pjlVar.Name.ToUpper()] = pjlVar.TryToExtract(logger, job.PDLMetadata.PJLHeader);
				}
			}
		}

		//Extract registry variables
		if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
		{
			// Registry variables are read only on Windows; on other platforms the warning is
			// logged for every job, even when none are configured.
			if (printConfig.RegistryVariables.Count > 0)
			{
				foreach (var regVar in printConfig.RegistryVariables)
				{
					ret[regVar.Name.ToUpperInvariant()] = regVar.GetValue(logger)!;
				}
			}
		}
		else
		{
			logger.LogWarning("Registry variables are not supported on this platform.");
		}

		return ret;
	}

	private string? ReplaceVariables(string value, Dictionary<string, string> variables)
	{
		// Token names are upper-cased before lookup, so $(document) reads the DOCUMENT entry; an
		// unknown name is logged and replaced by an empty string.
		return RegexExtensions.ReplaceTokens(
			VariableRegex,
			value,
			variables,
			tokenTransformer: token => token.ToUpperInvariant(),
			noMatchHandler: token =>
			{
				logger.WithProperty("jobVariable", token).LogWarning("Invalid job attribute variable found");
				return "";
			}
		);
	}
}

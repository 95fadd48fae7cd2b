/*
 * Runs a Windows agent that repeatedly refreshes its settings from a results destination and asks
 * that destination what to do for this workstation (or a remote scan target) and its current user.
 * Start keeps two due times, one for config refreshes and one for actions, and derives them from
 * interval settings held in the mutable _config. GetActionAndExecute gathers workstation and user
 * identity, polls for an action, and then either scans (PerformScan, GetPrinterScans,
 * UploadScanResults) or upgrades. An upgrade rescans, sends the scan back for per-printer
 * mappings, installs and removes printers through the two injected delegates, and uploads a
 * deployment report. Outcomes are returned as ClientResult values, with cancellation usually
 * mapped to FailCanceled.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Logging;
using TALMEVIO.Migration.Agent.Models;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Models.Agent;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using TALMEVIO.Util;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using System.Collections.Concurrent;
using System.DirectoryServices.AccountManagement;
using System.Reflection;
using System.Runtime.Versioning;

namespace TALMEVIO.Migration.Agent
{
	/// <summary>
	/// A client for scanning printers and uploading results. Only works on Windows.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public class AgentClient
	{
		/// <summary>
		/// Shared by the instance methods; the static scan and upload methods fetch their own
		/// logger because they have no instance to use.
		/// </summary>
		private readonly ILogger _logger = Log.GetLogger<AgentClient>();

		/// <summary>
		/// Supplies config and client actions and receives uploads; it is also copied into
		/// ScanParameters.ResultsDestination so the static scan and upload methods can reach it.
		/// </summary>
		private readonly IResultsDestination _server;
		// The config here is mutated, rather than the global config. There is something
		// that relies upon this, so cannot use immutable records at this time.
		private AgentConfig _config;
		/// <summary>
		/// Ensures a server-supplied Delay is waited out at most once per AgentClient. It is set
		/// after the first action that gets past the Unknown/DoNothing switch, even when Delay was
		/// zero.
		/// </summary>
		private bool _hasStartupDelayHappened;
		/// <summary>
		/// Invoked only when the in-process deletion of an original printer reports that the
		/// printer was not removed.
		/// </summary>
		private readonly RequestEscalatedPrinterDeletion _requestEscalatedPrinterDeletion;
		/// <summary>
		/// Called with the new printer's IPP URL and the default-printer flag; only a
		/// DRVADDPRT_SUCCESS result lets the original printer be removed.
		/// </summary>
		private readonly PrinterInstaller _printerInstaller;

		public AgentClient(AgentConfig config, IResultsDestination server,  RequestEscalatedPrinterDeletion requestEscalatedPrinterDeletion, PrinterInstaller printerInstaller)
		{
			_config = config;
			_server = server;
			_hasStartupDelayHappened = false;
			_requestEscalatedPrinterDeletion = requestEscalatedPrinterDeletion;
			_printerInstaller = printerInstaller;
		}

		/// <summary>
		/// A non-empty ScanTarget switches identity lookup, printer enumeration flags and printer
		/// name cleanup into remote mode.
		/// </summary>
		public bool IsScanTargetProvided => !string.IsNullOrEmpty(_config.ScanTarget);

		/// <summary>
		/// With a scan target, looks the machine up by name in the given domain's directory;
		/// otherwise reads the local computer object's DN. Any exception, including a lookup that
		/// finds no computer and then fails on DistinguishedName, is logged and yields null.
		/// </summary>
		private string? GetMachineDistinguishedName(string domain, string machine)
		{
			try
			{
				if (IsScanTargetProvided)
				{
					if (!OperatingSystem.IsWindows())
						throw new PlatformNotSupportedException("Cannot retrieve remote machine distinguished name on non-Windows platforms");

					using var pc = new PrincipalContext(ContextType.Domain, domain);
					using var computer = ComputerPrincipal.FindByIdentity(pc, IdentityType.Name, machine);
					return computer.DistinguishedName;
				}

				return Computer.GetComputerObjectName(ExtendedNameFormat.DistinguishedName);
			}
			catch (Exception e)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToDetermineMachineDN, machine, domain, exception: e);
			}
			return null;
		}

		/// <summary>
		/// Always reads the DN of the process's own user; domain and user only feed the failure log
		/// entry.
		/// </summary>
		private string? GetUserDistinguishedName(string domain, string user)
		{
			try
			{
				return UserName.GetUserName(ExtendedNameFormat.DistinguishedName);
			}
			catch (Exception e)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToDetermineUserDN, user, domain, exception: e);
			}
			return null;
		}

		/// <summary>
		/// Default names handed to KnownDevices so that matching printers are skipped during a
		/// scan. A new list is built on every call, so callers can change it freely.
		/// </summary>
		public static List<string> GetDefaultKnownDevices() => new()
		{
			"Send To OneNote*",
			"WebEx Document Loader",
			"Microsoft XPS Document Writer",
			"Microsoft Print to PDF",
			"Fax"
		};

		/// <summary>
		/// Scans every 86400 s (one day) after success and 3600 s after failure; config is
		/// refreshed every 3600 s after success and 120 s after failure. RunBetweenScans true keeps
		/// Start looping.
		/// </summary>
		public static AgentConfig GetDefaultConfig() => new()
		{
			IsMigrationActive = true,
			Workstation = true,
			SecondsBetweenScansSuccess = 60 * 60 * 24,
			SecondsBetweenScansFail = 60 * 60,
			SecondsBetweenConfigUpdatesSuccess = 60 * 60,
			SecondsBetweenConfigUpdatesFail = 120,
			UploadTarget = "http://127.0.0.1:8002",
			SuppressConfigUpdate = false,
			HideConsole = false,
			RunBetweenScans = true,
			KnownDevices = GetDefaultKnownDevices()
		};

		/// <summary>
		/// Any result other than Success gives null; Start then keeps the current config and
		/// retries after the failure interval.
		/// </summary>
		public async Task<AgentScanConfiguration?> GetUpdatedConfig(CancellationToken cancellationToken)
		{
			_logger.LogEvent(LogEvents.Instance.AgentRetrievingUpdatedConfig);
			var updateConfigResult = await _server.GetUpdatedConfig(cancellationToken);
			if (updateConfigResult.UpdateResult != UpdateConfigResult.Success)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveUpdatedConfig, _server.ToString());
				return null;
			}
			_logger.LogEvent(LogEvents.Instance.AgentReceivedUpdatedConfig);
			return updateConfigResult.AgentScanConfig;
		}

		/// <summary>
		/// Runs only when DelayBeforeStart is exactly true, so null counts as off. Random.Next
		/// excludes its upper bound, so the wait is 5 to 59 whole seconds. It blocks on the token's
		/// wait handle, which lets cancellation end it early.
		/// </summary>
		public void DelayBeforeStart(CancellationToken cancellationToken)
		{
			if (_config.DelayBeforeStart != true)
				return;
			var random = new Random();
			int wait = random.Next(5, 60);
			_logger.LogEvent(LogEvents.Instance.AgentDelayBeforeStart, wait);
			cancellationToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(wait));
		}

		public async Task<ClientResult> Start(CancellationToken cancellationToken)
		{
			// Returned unchanged if cancellation arrives before any action has run.
			ClientResult result = ClientResult.FailUnknown;
			//Schedule an update to start if not overridden by command line
			DateTime nextConfigUpdate = DateTime.Now.Subtract(TimeSpan.FromSeconds(1));
			// Setting both due times one second in the past makes the first iteration refresh
			// config and run an action immediately.
			DateTime nextAction = DateTime.Now.Subtract(TimeSpan.FromSeconds(1));
			// Records which interval produced nextAction, so a config refresh that changes that
			// interval can shift the pending time.
			AgentConfigTimes nextActionType = AgentConfigTimes.SecondsBetweenScansSuccess;
			try
			{
				// When RunBetweenScans is not true the body runs once: at most one refresh and one
				// action, then the last result is returned.
				do
				{
					//If cancelationToken is canceled, return
					if (cancellationToken.IsCancellationRequested)
					{
						return result;
					}
					//Update Config every regTime as per config or register update
					var suppressConfigUpdate = _config.SuppressConfigUpdate == true;
					// Suppression is read once per iteration. While it is on, config is never
					// refreshed and the wait below ignores nextConfigUpdate.
					if (nextConfigUpdate < DateTime.Now && !suppressConfigUpdate)
					{
						// The interval is read before Update, which mutates _config in place, so
						// the old value is kept for comparison.
						var originalSecondsBetween = _config.GetSecondsBetween(nextActionType);
						// Retry interval used if the refresh fails: 120 s unless the current
						// config supplies another value.
						var secondsBetween = _config.GetSecondsBetween(AgentConfigTimes.SecondsBetweenConfigUpdatesFail, 120);
						var scanConfig = await GetUpdatedConfig(cancellationToken);
						if (cancellationToken.IsCancellationRequested)
						{
							return result;
						}
						if (scanConfig != null)
						{
							// Update mutates _config in place, so every later GetSecondsBetween
							// call sees the new intervals.
							_config.Update(scanConfig);
							// Only an explicit false stops the agent; null keeps it running.
							if (_config.IsMigrationActive == false)
							{
								_logger.LogEvent(LogEvents.Instance.AgentExitingDueToIsMigrationActiveSetToFalse);
								return ClientResult.ExitingBecauseMigrationNotActive;
							}
							secondsBetween = _config.GetSecondsBetween(AgentConfigTimes.SecondsBetweenConfigUpdatesSuccess, 60 * 60);
							// Example: the success interval falls from 86400 to 43200, giving a
							// change of -43200, so a pending scan moves 12 hours earlier. A larger
							// interval pushes it later by the difference.
							var changeInSeconds = _config.GetSecondsBetween(nextActionType) - originalSecondsBetween;
							nextAction = nextAction.AddSeconds(changeInSeconds);
						}
						// Scheduled from the current time, not from the previous due time.
						nextConfigUpdate = DateTime.Now + TimeSpan.FromSeconds(secondsBetween);
					}

					if (nextAction < DateTime.Now)
					{
						// The failure interval is assumed before the action runs, so any
						// non-success result reschedules after 3600 s by default.
						nextActionType = AgentConfigTimes.SecondsBetweenScansFail;
						var secondsBetween = _config.GetSecondsBetween(nextActionType, 60 * 60);
						result = await GetActionAndExecute(cancellationToken);
						if (cancellationToken.IsCancellationRequested)
						{
							return result;
						}
						if (result.IsSuccess())
						{
							nextActionType = AgentConfigTimes.SecondsBetweenScansSuccess;
							secondsBetween = _config.GetSecondsBetween(nextActionType, 60 * 60 * 24);
						}

						// Example with defaults: success gives now plus 86400 s, failure gives now
						// plus 3600 s.
						nextAction = DateTime.Now + TimeSpan.FromSeconds(secondsBetween);
					}

					if (_config.RunBetweenScans == true)
					{
						// Waits until whichever event is due first; with suppression on, only the
						// action time counts.
						DateTime nextEventTime = nextAction;
						if ( !suppressConfigUpdate)
							nextEventTime = nextConfigUpdate < nextAction ? nextConfigUpdate : nextAction;
						TimeSpan timeUntilNext = nextEventTime - DateTime.Now;
						// A span that has already passed skips the wait.
						if (timeUntilNext >= TimeSpan.Zero)
						{
							_logger.LogEvent(LogEvents.Instance.AgentWaitingForNextEvent, timeUntilNext.TotalSeconds);
							// Cancellation here throws OperationCanceledException, which the catch
							// below turns into returning the last result.
							await Task.Delay(timeUntilNext, cancellationToken);
						}

						if (cancellationToken.IsCancellationRequested)
						{
							return result;
						}
					}
				} while (_config.RunBetweenScans == true);
			}
			catch (OperationCanceledException)
			{
				// Cancellation raised from any await in the loop ends Start with the most recent
				// action result instead of propagating.
				return result;
			}
			return result;
		}

		/// <summary>
		/// A scan target must have the form name.domain and is split at the first dot:
		/// "ws01.corp.example" becomes name "ws01" and domain "corp.example". A target with no dot
		/// yields null, which the caller reports as FailInvalidScanTarget.
		/// </summary>
		private Workstation? GetWorkstationInfo()
		{
			string? workstationName = null;
			string? domain = null;
			if (IsScanTargetProvided)
			{
				var parts = _config.ScanTarget.Split(".".ToCharArray(), 2);
				if (parts.Length != 2)
				{
					_logger.LogEvent(LogEvents.Instance.AgentInvalidScanTargetFormat, _config.ScanTarget);
					return null;
				}
				workstationName = parts[0];
				domain = parts[1];
			}
			else
			{
				// Local identity is lowercased, matching the lowercasing used for user fields.
				workstationName = Environment.MachineName.ToLowerInvariant();
				domain = MachineDomainName.GetMachineDomainName().ToLower();
			}

			return new Workstation
			{
				Domain = domain,
				Name = workstationName,
				DistinguishedName = GetMachineDistinguishedName(domain, workstationName)
			};
		}

		/// <summary>
		/// Each of the three lookups has its own fallback, so one failing call does not lose the
		/// others. Domain falls back to the environment domain, short name to the environment user
		/// name, and UPN to an empty string.
		/// </summary>
		private User GetUserInfo()
		{
			string? userDomainUpn;
			try
			{
				userDomainUpn = UserName.GetUserFullyQualifiedDomainName().ToLowerInvariant();
			}
			catch (Exception)
			{
				userDomainUpn = Environment.UserDomainName;
			}

			string? shortUserName;
			try
			{
				// A SAM-compatible name such as "DOMAIN\Jdoe" is lowercased and reduced to the
				// text after the last backslash, giving "jdoe".
				shortUserName = UserName.GetUserName(ExtendedNameFormat.SamCompatible).ToLowerInvariant().Split('\\').Last();
			}
			catch (Exception)
			{
				shortUserName = Environment.UserName;
			}

			string? userName;
			try
			{
				userName = UserName.GetUserName(ExtendedNameFormat.UserPrincipal).ToLowerInvariant();
			}
			catch (Exception)
			{
				userName = "";
			}

			return new User
			{
				Domain = userDomainUpn,
				Name = shortUserName,
				UserPrincipal = userName,
				DistinguishedName = GetUserDistinguishedName(userDomainUpn, shortUserName)
			};
		}

		/// <summary>
		/// Always returns an object, but Workstation may be null, and GetActionAndExecute checks
		/// that.
		/// </summary>
		private WorkstationUser GetWorkstationAndUserInfo()
		{
			return new WorkstationUser
			{
				Workstation = GetWorkstationInfo(),
				User = GetUserInfo()
			};
		}

		public async Task<ClientResult> GetActionAndExecute(CancellationToken cancellationToken)
		{
			var workstationUser = GetWorkstationAndUserInfo();
			if (cancellationToken.IsCancellationRequested)
			{
				return ClientResult.FailCanceled;
			}
			if (workstationUser.Workstation == null)
			{
				return ClientResult.FailInvalidScanTarget;
			}

			// Print server mode applies only when PrintServer is explicitly true.
			var mode = ClientMode.Workstation;
			if (_config.PrintServer.HasValue && _config.PrintServer.Value)
			{
				mode = ClientMode.PrintServer;
			}
			// The same WorkstationUser instance identifies the client in the action query and in
			// the scan snapshot.
			var search = new WorkstationActionSearch
			{
				WorkstationUser = workstationUser
			};
			var scanParameters = new ScanParameters()
			{
				Mode = mode,
				ScanTargetProvided = IsScanTargetProvided,
				WorkstationUser = workstationUser,
				ResultsDestination = _server,
				KnownDevices = _config.KnownDevices
			};
			var clientAction = await _server.GetClientAction(search, cancellationToken);
			// While the server answers AskAgainLater with a positive number of seconds, the thread
			// blocks for that long (or until cancellation) and asks again. AskAgainLater with zero
			// or fewer seconds leaves the loop and ends as FailUnknown below.
			while ( clientAction.UploadResult == UploadResult.Success
				&& clientAction.ClientAction.Action == PossibleClientActions.AskAgainLater
				&& clientAction.ClientAction.AskAgainLaterSeconds > 0 )
			{
				int seconds = clientAction.ClientAction.AskAgainLaterSeconds;
				_logger.LogEvent(LogEvents.Instance.AgentDelayAskAgainLater, seconds);
				cancellationToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(seconds));
				clientAction = await _server.GetClientAction(search, cancellationToken);
			}
			// Needed because the wait handle returns early on cancellation without throwing.
			if (cancellationToken.IsCancellationRequested)
			{
				return ClientResult.FailCanceled;
			}
			if (clientAction.UploadResult != UploadResult.Success)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveClientAction, _server.ToString());
				return ClientResult.FailMissingClientAction;
			}

			// Unknown and DoNothing return before the delay, so they never use up the one-time
			// delay.
			switch (clientAction.ClientAction.Action)
			{
				case PossibleClientActions.Unknown:
					_logger.LogEvent(LogEvents.Instance.AgentReceivedUnknownClientAction, _server.ToString());
					return ClientResult.FailUnknownClientAction;
				case PossibleClientActions.DoNothing:
					_logger.LogEvent(LogEvents.Instance.AgentInstructedToDoNothing, _server.ToString());
					return ClientResult.SuccessDoNothing;
			}

			// Delay is in minutes; for example, 15 waits 15 minutes before the first real action.
			if ( !_hasStartupDelayHappened && clientAction.ClientAction.Delay > 0 )
			{
				int delayMinutes = clientAction.ClientAction.Delay;
				TimeSpan delayUntil = TimeSpan.FromMinutes(delayMinutes);
				_logger.LogEvent(LogEvents.Instance.AgentDelayBeforeAction, delayMinutes);
				await Task.Delay(delayUntil, cancellationToken);
				if (cancellationToken.IsCancellationRequested)
				{
					return ClientResult.FailCanceled;
				}
			}
			// Set even when no delay was requested, so later actions never wait.
			_hasStartupDelayHappened = true;

			switch (clientAction.ClientAction.Action)
			{
				case PossibleClientActions.DoScan:
					PrintersSnapshot scanResults = await PerformScan(scanParameters, cancellationToken);
					return await UploadScanResults(scanResults, scanParameters, cancellationToken);
				case PossibleClientActions.DoUpgrade:
					return await Upgrade(scanParameters, clientAction, cancellationToken);
			}
			// Reached for AskAgainLater with non-positive seconds and for any action value not
			// handled above.
			return ClientResult.FailUnknown;
		}

		/// <summary>
		/// Scan failures are reported through the snapshot's ClientResult instead of thrown. On an
		/// unknown mode or a failure the empty placeholder snapshot is returned; on success it is
		/// replaced by the GetPrinterScans result and stamped with the agent version.
		/// </summary>
		public static async Task<PrintersSnapshot> PerformScan(ScanParameters scanParameters, CancellationToken cancellationToken)
		{
			ILogger logger = Log.GetLogger<AgentClient>();
			logger.LogEvent(LogEvents.Instance.AgentPerformingScan, scanParameters.Mode.ToString());
			PrintersSnapshot result = new PrintersSnapshot(scanParameters.WorkstationUser, scanParameters.Mode);
			if (scanParameters.Mode != ClientMode.PrintServer
				   && scanParameters.Mode != ClientMode.Workstation)
			{
				result.ClientResult = ClientResult.FailUnknownClientMode;
				return result;
			}

			try
			{
				// If this throws, result is still the empty placeholder, which then carries the
				// failure code.
				result = await GetPrinterScans(scanParameters, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				result.ClientResult = ClientResult.FailCanceled;
				return result;
			}
			catch (Exception e)
			{
				logger.LogEvent(LogEvents.Instance.AgentPrinterScanFailed, exception: e);
				result.ClientResult = ClientResult.FailScan;
				return result;
			}
			result.MigrationAgentVersion = Assembly.GetExecutingAssembly().GetInformationalVersion();
			result.ClientResult = ClientResult.SuccessDoScan;
			return result;
		}

		/// <summary>
		/// A failed scan's code is passed straight through so the caller sees why the scan failed;
		/// only SuccessDoScan snapshots are uploaded.
		/// </summary>
		public static async Task<ClientResult> UploadScanResults(PrintersSnapshot scanResults, ScanParameters scanParameters, CancellationToken cancellationToken)
		{
			if (scanResults.ClientResult != ClientResult.SuccessDoScan)
			{
				return scanResults.ClientResult;
			}

			var logger = Log.GetLogger<AgentClient>();
			try
			{
				// Reports a count of 0 when Printers is null.
				logger.LogEvent(LogEvents.Instance.AgentUploadingScanResults, scanParameters.ResultsDestination.ToString(), scanResults.Printers?.Count ?? 0);
				await scanParameters.ResultsDestination.UploadScanResults(scanResults, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				return ClientResult.FailCanceled;
			}
			catch (Exception e)
			{
				logger.LogEvent(LogEvents.Instance.AgentFailedToUploadScanResults, scanParameters.ResultsDestination.ToString(), exception: e);
				return ClientResult.FailScanUpload;
			}
			logger.LogEvent(LogEvents.Instance.AgentScanResultsUploaded, scanParameters.ResultsDestination.ToString());
			return ClientResult.SuccessDoScan;
		}

		/// <summary>
		/// Maps the deployment report upload outcome to a ClientResult, with cancellation mapped to
		/// FailCanceled.
		/// </summary>
		private async Task<ClientResult> UploadUpgradeResults(DeploymentReport deploymentReport, ScanParameters scanParameters, CancellationToken cancellationToken)
		{
			try
			{
				_logger.LogEvent(LogEvents.Instance.AgentUploadingUpgradeResults, scanParameters.ResultsDestination.ToString(), deploymentReport.DeployedPrinters.Count);
				await scanParameters.ResultsDestination.UploadUpgradeResults(deploymentReport, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				return ClientResult.FailCanceled;
			}
			catch (Exception e)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToUploadUpgradeResults, scanParameters.ResultsDestination.ToString(), exception: e);
				return ClientResult.FailUpgradeUploadResults;
			}
			_logger.LogEvent(LogEvents.Instance.AgentUpgradeResultsUploaded, scanParameters.ResultsDestination.ToString());
			return ClientResult.SuccessDoUploadUpgradeResults;
		}

		/// <summary>
		/// Allowed only in workstation mode. Rescans, sends the snapshot to UpgradeScan for
		/// per-printer VPSX mappings, then builds a report with one entry for every scanned
		/// printer.
		/// </summary>
		private async Task<ClientResult> Upgrade(ScanParameters scanParameters, ActionResult actionResult, CancellationToken cancellationToken)
		{
			_logger.LogEvent(LogEvents.Instance.AgentPerformingUpgrade);
			if (scanParameters.Mode != ClientMode.Workstation)
			{
				return ClientResult.FailInvalidClientMode;
			}

			var scanResults = await PerformScan(scanParameters, cancellationToken);
			if (cancellationToken.IsCancellationRequested)
			{
				return ClientResult.FailCanceled;
			}

			ActionResult upgradeScanResponse;
			try
			{
				_logger.LogEvent(LogEvents.Instance.AgentUploadingScanForUpgrade, scanParameters.ResultsDestination.ToString());
				upgradeScanResponse = await scanParameters.ResultsDestination.UpgradeScan(scanResults, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				return ClientResult.FailCanceled;
			}
			catch (Exception e)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToUploadScanForUpgrade, scanParameters.ResultsDestination.ToString(), exception: e);
				return ClientResult.FailUpgradeScanUpload;
			}
			if (cancellationToken.IsCancellationRequested)
			{
				return ClientResult.FailCanceled;
			}
			// A response that lacks a client action or upgrade information is treated the same as
			// a failed upload.
			if (upgradeScanResponse.UploadResult != UploadResult.Success
				 || upgradeScanResponse.ClientAction == null
				 || upgradeScanResponse.ClientAction.PrinterUpgradeInformation == null)
			{
				_logger.LogEvent(LogEvents.Instance.AgentFailedToRetrieveUpgradeInstructions, scanParameters.ResultsDestination.ToString());
				return ClientResult.FailUpgradeScanUpload;
			}
			_logger.LogEvent(LogEvents.Instance.AgentReceivedUpgradeInstructions, upgradeScanResponse.ClientAction?.PrinterUpgradeInformation?.Count ?? 0);

			// This version comes from the entry assembly's version number, while scan snapshots
			// carry the executing assembly's informational version.
			var deploymentReport = new DeploymentReport()
			{
				WorkstationUser = scanParameters.WorkstationUser,
				MigrationAgentVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(),
				DeploymentTimestamp = DateTimeOffset.UtcNow,
				PrinterDeploymentAttemptCount = 0,
				DeployedPrinters = new List<DeployedPrinter>()
			};
			// Read once and compared case-insensitively with each original printer name.
			string? defaultPrinter = Printer.GetDefaultPrinter();

			// ToDictionary throws on duplicate SourcePrinterName values and matches keys
			// case-sensitively, so lookups need the exact scanned name.
			Dictionary<string, VpsxPrinterMapping> mappingsByOriginalName = upgradeScanResponse.ClientAction.PrinterUpgradeInformation
				.ToDictionary(p => p.SourcePrinterName, p => p.VpsxPrinterMapping);

			// Every scanned printer gets an entry whose defaults mean that nothing was attempted;
			// only mapped printers go through deployment.
			foreach (var original in scanResults.Printers)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return ClientResult.FailCanceled;
				}
				// Starts as the unknown-error name, so printers that are never deployed report
				// that value.
				var deployedPrinter = new DeployedPrinter()
				{
					OriginalPrinterName = original.PrinterName,
					OriginalClassification = original.Classification,
					OriginalDriverName = original.DriverName,
					OriginalIpAddressOrHostname = original.IpAddressOrHostname,
					OriginalPortName = original.PortName,
					IsDefaultPrinter = original.PrinterName.Equals(defaultPrinter, StringComparison.OrdinalIgnoreCase),
					DrvAddPrtResult = nameof(DrvAddPrtResults.DRVADDPRT_UNKNOWN_ERROR),
					ExistingPdmPrinter = false,
					MappedToVpsxPrinter = false,
					OriginalPrinterRemoved = false,
					VpsxID = null,
					VpsxIppUrl = null,
					VpsxPrinterAdded = false,
					VpsxPrinterName = null
				};
				// Added before the mapping check so unmapped printers still appear in the report.
				deploymentReport.DeployedPrinters.Add(deployedPrinter);
				if (mappingsByOriginalName.TryGetValue(original.PrinterName, out var mapping))
				{
					deployedPrinter.MappedToVpsxPrinter = true;
					deployedPrinter.VpsxID = mapping.VPSID;
					deployedPrinter.VpsxIppUrl = mapping.VpsxIppUrl;
					deployedPrinter.VpsxPrinterName = mapping.VpsxPrinterName;
					// Each mapped printer counts as one deployment attempt.
					if (await TryToDeployPrinterAsync(deployedPrinter))
					{
						deploymentReport.PrinterDeploymentSuccessCount++;
					}
					else
					{
						deploymentReport.PrinterDeploymentFailureCount++;
					}
					// The attempt count always equals the success count plus the failure count.
					deploymentReport.PrinterDeploymentAttemptCount++;
				}
				else if (scanResults.PdmPrinters.TryGetValue(original.PrinterName, out var pdmPrinter))
				{
					// An unmapped printer that is already PDM-managed (matched by base name)
					// records its existing IPP URL, with its name taken from the URL's last path
					// segment.
					deployedPrinter.ExistingPdmPrinter = true;
					deployedPrinter.VpsxIppUrl = pdmPrinter.IppUrl;
					deployedPrinter.VpsxPrinterName = pdmPrinter.IppUrl.SubstringAfterLast('/');
				}
			}

			if (cancellationToken.IsCancellationRequested)
			{
				return ClientResult.FailCanceled;
			}

			_logger.LogEvent(LogEvents.Instance.AgentUpgradeComplete);

			// The text records success for the whole pass, while per-printer failures show up in
			// the failure count and entries.
			deploymentReport.ClientResultText = ClientResult.SuccessDoUpgrade.ToString();
			await UploadUpgradeResults(deploymentReport, scanParameters, cancellationToken);

			// Returned after the report upload regardless of the result that upload returned.
			return ClientResult.SuccessDoUpgrade;
		}

		/// <summary>
		/// Returns true only when the new printer was installed and either a managed printer
		/// already matches the original by base name and queue, or the original was removed
		/// directly or through escalation.
		/// </summary>
		private async Task<bool> TryToDeployPrinterAsync(DeployedPrinter deployedPrinter)
		{
			_logger.LogEvent(LogEvents.Instance.AgentUpgradingPrinter, deployedPrinter.OriginalPrinterName, deployedPrinter.VpsxIppUrl, deployedPrinter.IsDefaultPrinter);

			// Add VPSX printer before deleting the original printer. If we delete the orignal first, 
			// and then cannot add the VPSX printer, the user
			// is effectively stuck with no printer. This way we can gracefully fail by leaving their
			// original printer in place if we are unable to install the new printer.
			DrvAddPrtResults drvAddPrtResult = await _printerInstaller(deployedPrinter.VpsxIppUrl, deployedPrinter.IsDefaultPrinter);
			deployedPrinter.DrvAddPrtResult = drvAddPrtResult.ToString();
			_logger.LogEvent(LogEvents.Instance.AgentDrvAddPrtResult, deployedPrinter.VpsxIppUrl, drvAddPrtResult.ToString());
			if (drvAddPrtResult == DrvAddPrtResults.DRVADDPRT_SUCCESS)
			{
				// Added successfully
				deployedPrinter.VpsxPrinterAdded = true;
				// After installation, a managed printer whose URL ends in the same segment and
				// whose base name equals the original name counts as the deployed printer.
				// Deletion is skipped in that case and the result is true.
				using (var pdmInfo = new VPSX.PDM.PdmInfo())
				{
					foreach (var printer in pdmInfo.GetManagedPrinters())
					{
						if (printer.IppUrl.SubstringAfterLast('/') == deployedPrinter.VpsxIppUrl.SubstringAfterLast('/')
							&& printer.BaseName == deployedPrinter.OriginalPrinterName)
						{
							_logger.LogEvent(LogEvents.Instance.AgentPrinterBaseNamesMatch, deployedPrinter.OriginalPrinterName, printer.BaseName);
							return true;
						}
					}
				}
				
				var deleter = new PrinterDeleter(deployedPrinter.OriginalPrinterName);
				// In-process deletion is tried first; escalation follows only if the printer was
				// not removed.
				PrinterDeleterResults deleteResult = deleter.TryToDeletePrinter(DeletePrinterMethods.AllPlus);
				if (deleteResult.IsRemoved)
				{
					deployedPrinter.OriginalPrinterRemoved = true;
				}
				else
				{
					var change = new LocalPrinterChange
					{
						PrinterName = deployedPrinter.OriginalPrinterName,
						Requestor = Environment.UserDomainName + "\\" + Environment.UserName,
						IsAdministrator = false
					};
					// Blocks synchronously on the delegate's task.
					LocalPrinterChange escalateResult = _requestEscalatedPrinterDeletion(change).Result;
					deleteResult.IsRemoved = escalateResult.IsRemoved;
					// HowRemoved is parsed case-insensitively; an unparseable value leaves the
					// earlier method in place.
					if (Enum.TryParse<DeletePrinterMethods>(escalateResult.HowRemoved, true, out var howRemoved))
					{
						deleteResult.HowRemoved = howRemoved;
					}
					// The report field follows the escalation's IsSuccessful, while the returned
					// value follows its IsRemoved.
					deployedPrinter.OriginalPrinterRemoved = escalateResult.IsSuccessful;
				}

				return deleteResult.IsRemoved; // Upgrade(s) Successful
			}

			// Failed to add VPSX printer
			return false;
		}

		/// <summary>
		/// Enumerates printers on the local machine or the target, loads port details and
		/// PDM-managed printers, then converts each printer in parallel into a PrinterScan,
		/// skipping known devices. Cancellation between stages throws, and PerformScan maps that to
		/// FailCanceled.
		/// </summary>
		public static async Task<PrintersSnapshot> GetPrinterScans(ScanParameters scanParameters, CancellationToken cancellationToken)
		{
			ILogger logger = Log.GetLogger<AgentClient>();
			PrintersSnapshot printersSnapshot = new PrintersSnapshot(scanParameters.WorkstationUser, scanParameters.Mode);
			var sourceId = scanParameters.GetFullMachineName();
			var sourceType = scanParameters.Mode.ToPrinterSourceMethod();
			var sourceMethod = PrinterSourceMethod.Win32;
			var win32ServerName = scanParameters.GetFullMachineNameIfTargetProvided();
			var printServerPath = scanParameters.GetPrinterServerPathIfTargetProvided();
			logger.LogEvent(LogEvents.Instance.AgentRetrievingPrinters, sourceId);
			// Extract connections and local printers
			var printerEnumFlags = PrinterEnumFlags.Local |
									PrinterEnumFlags.Shared |
									PrinterEnumFlags.Connections;

			// If we're scanning a remote (print) server, that server
			// doesn't have information about other machines' connections,
			// so we use Network instead.
			if (scanParameters.ScanTargetProvided)
			{
				printerEnumFlags |= PrinterEnumFlags.Network;
			}

			// The query uses the combined enumeration flags against the chosen print server path.
			var query = new PrinterQuery(printServerPath, scanParameters) { Flags = printerEnumFlags };
			List<PrinterInfo> detailedPrinters = await query.QueryPrintersAsync(cancellationToken);
			cancellationToken.ThrowIfCancellationRequested();
			logger.LogEvent(LogEvents.Instance.AgentRetrievingPrinterPorts, sourceId);
			// A concurrent dictionary because the parallel loop below reads it from many threads.
			var printerPortMap = new ConcurrentDictionary<string, Win32.Print.PortInfo>(Win32.Print.PortInfo.GetPortsAsDictionary(printServerPath));
			cancellationToken.ThrowIfCancellationRequested();
			logger.LogEvent(LogEvents.Instance.AgentIdentifyingVpsxPdmPrinters, sourceId);
			try
			{
				using (var pdmInfo = new VPSX.PDM.PdmInfo(serverPath:win32ServerName))
				{
					foreach (var printer in pdmInfo.GetManagedPrinters())
					{
						// TryAdd keeps the first printer for a duplicate base name. Upgrade later
						// looks printers up in this map by name.
						printersSnapshot.PdmPrinters.TryAdd(printer.BaseName, printer);
					}
					if (printersSnapshot.PdmPrinters.Count > 0)
					{
						logger.LogEvent(LogEvents.Instance.AgentVpsxPdmPrintersIdentified, sourceId, printersSnapshot.PdmPrinters.Count);
					}
				}
			}
			catch (Exception e)
			{
				// Failures are logged only in workstation mode; print server scans continue with
				// an empty PDM map either way.
				if (scanParameters.Mode == ClientMode.Workstation)
				{
					logger.LogEvent(LogEvents.Instance.AgentFailedToIdentifyVpsxPdmPrinters, sourceId, exception: e);
				}
				// Do not fail. VPSX may not be installed.
			}
			cancellationToken.ThrowIfCancellationRequested();
			// This is thread-safe
			var snapshotPrinters = new ConcurrentBag<WindowsPrinter>();
			// Know devices means printers that come built in to some machines
			// that are not physically connected printers or networked printers
			var knownDevices = new KnownDevices(scanParameters.KnownDevices);
			logger.LogEvent(LogEvents.Instance.AgentRetrievingStandardTcpIpPorts, sourceId);

			// The TCP monitor interface stays open for the whole parallel loop, which blocks until
			// every printer is processed.
			using (var tcpMon = new Win32.Print.PortMonitors.TCPMON.TcpMonInterface(win32ServerName))
			{
				var tcpMon2 = tcpMon;
				var parallelOpts = new ParallelOptions() { CancellationToken = cancellationToken };

				// Items finish in no fixed order, so the snapshot does not keep the enumeration
				// order. Cancelling through the options throws OperationCanceledException.
				Parallel.ForEach(detailedPrinters, parallelOpts, printerInfo =>
				{
					if (knownDevices.IsKnownDevice(printerInfo.Name))
					{
						logger.LogEvent(LogEvents.Instance.AgentIgnoringKnownDevice, printerInfo.Name);
						return;
					}
					// When running a scan from a remote machine,
					// strip the server name from the printer
					// and server name.
					if (scanParameters.ScanTargetProvided)
					{
						CleanServerAndPrinterNames(printerInfo);
					}

					// If No Scan Target is provided, we try to overwrite the server
					// name with the local machine name.
					if (!scanParameters.ScanTargetProvided)
					{
						// In local mode every printer's server is set to this machine's name.
						printerInfo.Server = Environment.MachineName;
					}

					bool isThisLocalSystem = !scanParameters.ScanTargetProvided;

					PrinterScan scanData = PrinterScan.GetScanData(printerInfo, printerPortMap, tcpMon2, printersSnapshot.PdmPrinters, sourceType, isThisLocalSystem);
					scanData.SourceName = sourceId;
					scanData.SourceType = sourceType;
					scanData.SourceMethod = sourceMethod;
					snapshotPrinters.Add(scanData);
				});
			}

			// Added only after all parallel work has completed.
			printersSnapshot.AddPrinterRange(snapshotPrinters);
			return printersSnapshot;
		}
		/// <summary>
		/// Keeps generating GUID-named subdirectories of parent until it finds one that does not
		/// exist, then creates and returns it.
		/// </summary>
		static string GetTempDirectory(string parent)
		{
			while (true)
			{
				var tempDirectory = Path.Combine(parent, Guid.NewGuid().ToString());
				if ( !Directory.Exists(tempDirectory) )
				{
					Directory.CreateDirectory(tempDirectory);
					return tempDirectory;
				}
			}
		}

		/// <summary>
		/// Example: Server "\\ps01" and Name "\\ps01\Q1" become Server "ps01" and Name "Q1". A
		/// server value with no backslash leaves both fields unchanged.
		/// </summary>
		public static void CleanServerAndPrinterNames(PrinterInfo p)
		{
			// Some printer servers include a server name, e.g. printserver\HP8710
			if (String.IsNullOrEmpty(p.Server))
			{
				return;
			}
			var slashPos = p.Server.LastIndexOf('\\');

			if (slashPos == -1)
			{
				return;
			}

			p.Server = p.Server.Substring(slashPos + 1);
			var prefix = "\\\\" + p.Server + "\\";
			// The match ignores case; names that point at a different server keep their full path.
			if (p.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				p.Name = p.Name.Substring(prefix.Length);
			}
		}
	}
}

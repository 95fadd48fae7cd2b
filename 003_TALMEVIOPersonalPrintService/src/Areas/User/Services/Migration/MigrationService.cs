/*
 * Runs a migration agent as a Windows-only background job that installs and removes printers
 * through the system service. ExecuteAsync loads the agent configuration, exits unless migration
 * is active and an upload key is set, picks a console or web-service results destination, and
 * starts an AgentClient with two delegates: uninstall goes straight to the system service IPC,
 * install goes through InstallPrinterAsync. When the gateway is enabled, each install first waits
 * in WaitForGatewayRegistration until the system service reports a gateway client id, then
 * rewrites the VPSX IPP URL to a gateway URL.
 */
using TALMEVIO.Cryptography;
using TALMEVIO.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Migration.Agent;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Hosting;
using System.Runtime.Versioning;
using System.Security;
using AgentConfig = TALMEVIO.Migration.WebApi.Models.Configuration.AgentConfig;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration
{
    [SupportedOSPlatform("windows")]
    public class MigrationService : BackgroundService
    {
        private readonly ILogger<MigrationService> _logger;
        private readonly ISystemServiceIpc _system;
        private readonly IGatewayUrlTranslator _urlTranslator;
        private readonly PersistentAuthenticationStateProvider _authStateProvider;
        /// <summary>
        /// Set once a gateway client id has been seen, so later installs skip the wait; it is never
        /// reset for this instance.
        /// </summary>
        private bool _registeredWithGateway = false;

        /// <summary>
        /// Main Migration Service life-cycle
        /// </summary>
        public MigrationService(ILogger<MigrationService> logger, ISystemServiceIpc system, IGatewayUrlTranslator urlTranslator, PersistentAuthenticationStateProvider authStateProvider)
        {
            _logger = logger;
            _system = system;
            _urlTranslator = urlTranslator;
            _authStateProvider = authStateProvider;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            TALMEVIO.Migration.Agent.LogEvents logEvents = TALMEVIO.Migration.Agent.LogEvents.Instance;
            TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration.MigrationLogEvents logEvents2 = TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration.MigrationLogEvents.Instance;
            // A config file in the common application data folder wins; the agent's built-in
            // defaults apply only when loading returns null.
            AgentConfig config = AgentConfigExtensions.LoadFromFile(Path.Combine(PathHelper.GetPersonalPrintManagerCommonApplicationDataPath(), "AgentConfig.json")) ?? AgentClient.GetDefaultConfig();            
            if (stoppingToken.IsCancellationRequested)
            {
                return;
            }

            // start
            _logger.LogInformation("Migration Agent Service starting");
            
            // are we even supposed to run
            if (!config.IsMigrationActive.GetValueOrDefault())
            {
                // A null IsMigrationActive counts as false, so the agent runs only when the
                // setting is explicitly true.
                _logger.LogEvent(logEvents.AgentExitingDueToIsMigrationActiveSetToFalse);
                return;
            }
            if (string.IsNullOrWhiteSpace(config.UploadTargetKey))
            {
                _logger.LogEvent(logEvents.AgentExitingDueToUploadTargetKeyEmpty);
                return;
            }
            // The key must also differ from this literal default, or the agent logs the event and
            // exits.
            if (config.UploadTargetKey == "CHANGE_ME")
            {
                Log.LogEvent(logEvents.AgentExitingDueToUploadTargetKeyDefaultBad);
                return;
            }

            // so we are configured to run
            // what are we reporting to
            if (stoppingToken.IsCancellationRequested)
            {
                return;
            }
            IResultsDestination resultsDest;
            // The target is lowercased before comparing, so any casing of console selects console
            // output; every other value is used as the web service URL.
            if (config.UploadTarget.ToLowerInvariant() == "console")
            {
                Log.LogEvent(logEvents2.AgentReportingToConsole);
                PossibleClientActions toLogActionsFilter = TALMEVIO.Migration.WebApi.Models.Inventory.Configuration.PossibleClientActions.DoScan;
                // The action filter starts as DoScan; an empty TestClientAction keeps it, DoScan
                // and DoUpgrade select their actions, and any other string, matched
                // case-sensitively, becomes Unknown.
                if (!string.IsNullOrEmpty(config.TestClientAction))
                {
                    switch (config.TestClientAction)
                    {
                        case "DoScan":
                            toLogActionsFilter = TALMEVIO.Migration.WebApi.Models.Inventory.Configuration.PossibleClientActions.DoScan;
                            break;

                        case "DoUpgrade":
                            toLogActionsFilter = TALMEVIO.Migration.WebApi.Models.Inventory.Configuration.PossibleClientActions.DoUpgrade;
                            break;

                        default:
                            toLogActionsFilter = TALMEVIO.Migration.WebApi.Models.Inventory.Configuration.PossibleClientActions.Unknown;
                            break;
                    }
                }
                resultsDest = new ReportToConsole(config, toLogActionsFilter);
            }
            else
            {
                Log.LogEvent(logEvents2.AgentReportingToService, config.UploadTarget);
                // Sets the logger obtained for ReportToWebService to a minimum of Warning, so
                // lower-level messages through it are dropped.
                TALMEVIO.Logging.ILogger logger = Log.GetLogger<ReportToWebService>();
                logger.MinLevel = Level.Warning;
                // The upload key is kept protected in the config and is unprotected only when the
                // reporter invokes this delegate.
                resultsDest = new ReportToWebService(config.UploadTarget, () =>
                 {
                     return Task.FromResult(StringCipher.Unprotect(config.UploadTargetKey, "<upload-target-key-passphrase>"));
                 });
            }

            // start the migration
            if (stoppingToken.IsCancellationRequested)
            {
                return;
            }

            var client = new AgentClient(config, resultsDest, _system.UninstallLocalPrinterAsync, InstallPrinterAsync);
            try
            {
                // Both the start delay and the run get the stopping token; any exception from
                // either is logged as a failed scan start and not rethrown, so the background
                // service ends without faulting.
                client.DelayBeforeStart(stoppingToken);
                await client.Start(stoppingToken);
            }
            catch (Exception error)
            {
                Log.LogEvent(logEvents2.AgentScanFailedToStart, error);
            }
        }

        /// <summary>
        /// Returns the agent's result code for one install; a failed gateway translation comes back
        /// as DRVADDPRT_REQUEST_FAILED rather than throwing.
        /// </summary>
        private async Task<DrvAddPrtResults> InstallPrinterAsync(string vpsxUrl, bool isDefault)
        {
            if (_urlTranslator.IsGatewayEnabled())
            {
                await WaitForGatewayRegistration();

                try
                {
                    var gwUrl = await _urlTranslator.TranslateFromVpsxPrinterUriAsync(new Uri(vpsxUrl));
                    // A null translation is turned into an exception so it shares the catch below:
                    // logged with the original URL and reported as a failed request.
                    if (gwUrl == null)
                    {
                        throw new ArgumentException("Gateway is disabled");
                    }

                    vpsxUrl = gwUrl.ToString();
                }
                catch (Exception ex)
                {
                    _logger.WithProperty("vpsxUrl", vpsxUrl).LogError(ex, "Failed to convert VPSX IPP URL to Gateway URL");
                    return DrvAddPrtResults.DRVADDPRT_REQUEST_FAILED;
                }
            }

            var response = await _system.InstallPrinterAsync(new()
            {
                VpsxIppUrl = vpsxUrl,
                MakeSystemDefault = isDefault,
                Requestor = PrinterInstallHelper.GetUsername(),
                RequestorPrimaryGroup = PrinterInstallHelper.GetUserPrimaryGroup(),
                RequestorUpn = PrinterInstallHelper.GetUserPrincipalName()
            });

            // Maps the system service error onto the agent's codes; for example
            // ServiceNotAvailable yields DRVADDPRT_NO_SVC, and any value not listed yields
            // DRVADDPRT_UNKNOWN_ERROR.
            return response.Error switch
            {
                Models.PrinterManagement.PrinterAddErrorType.None => DrvAddPrtResults.DRVADDPRT_SUCCESS,
                Models.PrinterManagement.PrinterAddErrorType.ServiceNotAvailable => DrvAddPrtResults.DRVADDPRT_NO_SVC,
                Models.PrinterManagement.PrinterAddErrorType.InvalidArguments => DrvAddPrtResults.DRVADDPRT_REQUEST_FAILED, // considered failed because we should never see this
                Models.PrinterManagement.PrinterAddErrorType.SystemApiError => DrvAddPrtResults.DRVADDPRT_SYSTEM_API_FAILED,
                Models.PrinterManagement.PrinterAddErrorType.RequestMonitoringTimedOut => DrvAddPrtResults.DRVADDPRT_MONITORING_TIMEDOUT,
                Models.PrinterManagement.PrinterAddErrorType.RequestFailed => DrvAddPrtResults.DRVADDPRT_REQUEST_FAILED,
                _ => DrvAddPrtResults.DRVADDPRT_UNKNOWN_ERROR
            };
        }

        // After MigrationService is deployed, it tries printer migrations very shortly after start, but it may not be done registering with the gateway, causing the
        //  migration process to have to wait 30s (currently) on the IPC call to redirector timeout when attempting to convert a VPSX IPP URL into a gateway AQ URL.
        //  This gives redirector a bit of time to register with the gateway before we run through printer migrations.
        private async Task WaitForGatewayRegistration()
        {
            if (_registeredWithGateway)
            {
                return;
            }

            bool firstWait = true;
            var cts = new CancellationTokenSource();
            // When the user becomes authenticated this cancels the pending one-minute delay so the
            // loop polls again at once; it swallows exceptions because, as an async void method,
            // no caller could observe them.
            async void onStateChange(Task<AuthenticationState> stateTask)
            {
                try
                {
                    var state = await stateTask;
                    if ((state.User.Identity?.IsAuthenticated).GetValueOrDefault())
                    {
                        cts.Cancel();
                    }
                }
                catch (Exception) { }
            }

            try
            {
                _authStateProvider.AuthenticationStateChanged += onStateChange;
                // Polls until a non-empty gateway ClientId is returned; a null response counts as
                // not yet registered.
                while (true)
                {
                    var rsp = await _system.GetGatewayClientConfigAsync();
                    if (!string.IsNullOrEmpty(rsp?.ClientId))
                    {
                        break;
                    }

                    // Only the first unsuccessful poll logs, so a long wait does not repeat the
                    // message every minute.
                    if (firstWait)
                    {
                        _logger.LogInformation("Waiting for Gateway registration before proceeding with migrations");
                        firstWait = false;
                    }

                    try
                    {
                        // Waits up to a minute between polls; cancellation only ends the wait
                        // early and is caught here, so the loop continues.
                        await Task.Delay(TimeSpan.FromMinutes(1), cts.Token);
                    }
                    catch (OperationCanceledException) { }
                }

                // Unsubscribed only after success, so the handler stays attached for the whole
                // wait.
                _authStateProvider.AuthenticationStateChanged -= onStateChange;
                _registeredWithGateway = true;
                _logger.LogInformation("Gateway registration is complete - Proceeding with migrations");
            }
            finally
            {
                // Disposed on every exit, including when the IPC call throws; that exception is
                // not caught here and propagates out of InstallPrinterAsync.
                cts.Dispose();
            }
        }
    }
}

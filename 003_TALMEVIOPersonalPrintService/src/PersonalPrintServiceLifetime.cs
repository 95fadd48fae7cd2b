/*
 * Runs the host as a Windows service that reacts to user session changes. Once the host has
 * started, a callback can launch user services for sessions that already exist, after an optional
 * delay. Each session change is logged and may launch the user service for that session: always on
 * unlock, and on logon only when enabled, with an optional delay. Every change is also passed to
 * the session notifier. Both paths read the WindowsSessionEvents settings fresh from the options
 * monitor and do their work on background tasks.
 */
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class PersonalPrintServiceLifetime : WindowsServiceLifetime
  {
	private readonly IOptionsMonitor<Configuration.SystemServiceConfig> _systemServiceOptions;
	private readonly Services.Session.IWindowsServiceSessionNotifier _sessionNotifier;
	private readonly ILogger<PersonalPrintServiceLifetime> _logger;
	
	public PersonalPrintServiceLifetime(IHostEnvironment environment, IHostApplicationLifetime applicationLifetime, ILoggerFactory loggerFactory,
		IOptions<HostOptions> optionsAccessor,
		IOptionsMonitor<Configuration.SystemServiceConfig> systemServiceOptions,
		Services.Session.IWindowsServiceSessionNotifier sessionNotifier
	) : base(environment, applicationLifetime, loggerFactory, optionsAccessor)
	{
		_systemServiceOptions = systemServiceOptions;
		_sessionNotifier = sessionNotifier;
		_logger = loggerFactory.CreateLogger<PersonalPrintServiceLifetime>();
		// Without this flag ServiceBase does not call OnSessionChange, so no session events would
		// reach this class.
		CanHandleSessionChangeEvent = true;
		
		// Defers the existing-session launch until the host reports it has started, rather than
		// running it inside the constructor.
		applicationLifetime.ApplicationStarted.Register(StartExistingUserServices);
	}

	/// <summary>
	/// Same setup as the constructor above, but it also passes Windows service lifetime options to
	/// the base class.
	/// </summary>
	public PersonalPrintServiceLifetime(IHostEnvironment environment, IHostApplicationLifetime applicationLifetime, ILoggerFactory loggerFactory,
		IOptions<HostOptions> optionsAccessor,
		IOptions<WindowsServiceLifetimeOptions> windowsServiceOptionsAccessor,
		IOptionsMonitor<Configuration.SystemServiceConfig> systemServiceOptions,
		Services.Session.IWindowsServiceSessionNotifier sessionNotifier
	) : base(environment, applicationLifetime, loggerFactory, optionsAccessor, windowsServiceOptionsAccessor)
	{
		_systemServiceOptions = systemServiceOptions;
		_sessionNotifier = sessionNotifier;
		_logger = loggerFactory.CreateLogger<PersonalPrintServiceLifetime>();
		CanHandleSessionChangeEvent = true;
		
		applicationLifetime.ApplicationStarted.Register(StartExistingUserServices);
	}

	protected override void OnSessionChange(System.ServiceProcess.SessionChangeDescription changeDescription)
	{
		base.OnSessionChange(changeDescription);
		
		_logger.WithProperty("reason", changeDescription.Reason)
			.WithProperty("sessionId", changeDescription.SessionId)
			.LogInformation("Detected session change");

		var eventsConfig = GetEventsConfig();

		// && binds tighter than ||, so an unlock always launches the user service, while a logon
		// does so only when RunUserServiceOnLogon is true.
		if (eventsConfig.RunUserServiceOnLogon && changeDescription.Reason == System.ServiceProcess.SessionChangeReason.SessionLogon
			|| changeDescription.Reason == System.ServiceProcess.SessionChangeReason.SessionUnlock)
		{
			// Fire and forget, so the service control handler returns at once even while a logon
			// delay is pending.
			_ = Task.Run(async () =>
			{
				if (changeDescription.Reason == System.ServiceProcess.SessionChangeReason.SessionUnlock)
				{
					_logger.WithProperty("sessionId", changeDescription.SessionId).LogDebug("Launching user service due to unlock event");
				}
				else if (eventsConfig.UserServiceLogonDelay.HasValue && changeDescription.Reason == System.ServiceProcess.SessionChangeReason.SessionLogon)
				{
					_logger.WithProperty("delay", eventsConfig.UserServiceLogonDelay.Value)
						.WithProperty("sessionId", changeDescription.SessionId)
						.LogDebug("Waiting to launch user service due to logon event");
					
					// The delay applies only to logon; on unlock the launch is immediate.
					await Task.Delay(eventsConfig.UserServiceLogonDelay.Value);
				}
				
				Process.ProcessHelper.StartUserService(_logger, changeDescription.SessionId, null);
			});
		}
		
		// Runs for every change reason, including ones that launch nothing, and does not wait for
		// the notifier to finish.
		_ = Task.Run(async () => await _sessionNotifier.NotifySessionChangedAsync(changeDescription));
	}

	protected override void OnStart(string[] args)
	{
		base.OnStart(args);
		
		_logger.WithProperty("args", args).LogInformation("Windows service started");
	}

	protected override void OnStop()
	{
		base.OnStop();

		_logger.LogInformation("Windows service stopped");
	}

	private Configuration.WindowsSessionEventsConfig GetEventsConfig()
	{
		// Read on every call, so changes seen by the options monitor take effect; a missing value
		// or section falls back to default settings.
		return _systemServiceOptions.CurrentValue?.WindowsSessionEvents ?? new Configuration.WindowsSessionEventsConfig();
	}

	private void StartExistingUserServices()
	{
		// Runs in the background so the ApplicationStarted callback does not block while it waits
		// for the delay.
		_ = Task.Run(async () =>
		{
			var eventsConfig = GetEventsConfig();
			
			// When this is false, sessions opened before startup get no user service until they
			// next log on or unlock.
			if (!eventsConfig.RunUserServiceForExistingSessions)
			{
				return;
			}
			
			if (eventsConfig.ExistingSessionDelay.HasValue)
			{
				_logger.WithProperty("delay", eventsConfig.ExistingSessionDelay.Value)
					.LogDebug("Waiting to start user services for existing sessions");
				
				await Task.Delay(eventsConfig.ExistingSessionDelay.Value);
			}
			
			Process.ProcessHelper.StartUserServicesForExistingSessions(_logger);
		});
	}
}

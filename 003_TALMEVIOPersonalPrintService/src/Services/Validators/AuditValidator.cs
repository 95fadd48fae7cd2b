using System;
using System.Globalization;
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Validators;

/// <summary>
/// Validates audit configuration settings.
/// </summary>
internal class AuditValidator(
	IOptionsMonitor<GatewayAuthenticationOptions> gatewayOptions,
	IOptionsMonitor<SystemServiceConfig> systemOptions,
	IOptionsMonitor<LoginConfiguration> loginOptions,
	TimeProvider timeProvider) : IAuditValidator
{
	/// <summary>
	/// Retry interval for audit jobs.
	/// </summary>
	public static readonly TimeSpan RetryInterval = TimeSpan.FromMinutes(5.0).Duration();

	/// <summary>
	/// Default interval for audit runs.
	/// </summary>
	public static readonly TimeSpan DefaultInterval = TimeSpan.FromHours(2.0);

	/// <summary>
	/// Default number of hours that audited print jobs remain in the system before being marked as expired.
	/// </summary>
	public const int DefaultExpireInHours = 168;

	/// <summary>
	/// Default number of hours that expired print jobs remain before being purged.
	/// </summary>
	public const int DefaultPurgeInHours = 720;

	/// <summary>
	/// Validity tracks the flag itself: a missing or false IsEnabled returns Invalid with enabled
	/// false.
	/// </summary>
	public AuditValidationResult ValidateIsEnabled(out bool enabled)
	{
		enabled = systemOptions.CurrentValue?.Audit?.IsEnabled == true;

		if (!enabled)
		{
			return AuditValidationResult.Invalid("System:Audit:IsEnabled: Keyword is not true");
		}

		return AuditValidationResult.Valid();
	}

	public AuditValidationResult ValidateInterval(out TimeSpan interval)
	{
		// Interval is never rejected; it falls back to two hours when not configured.
		interval = systemOptions.CurrentValue?.Audit?.Interval ?? DefaultInterval;
		return AuditValidationResult.Valid();
	}

	/// <summary>
	/// An empty EndOn is valid and yields DateTime.MinValue, meaning no end date. A date equal to
	/// today's local date is still accepted.
	/// </summary>
	public AuditValidationResult ValidateEndOnDate(out DateTime date)
	{
		string? endOnStr = systemOptions.CurrentValue?.Audit?.EndOn;

		if (string.IsNullOrEmpty(endOnStr))
		{
			date = DateTime.MinValue;
			return AuditValidationResult.Valid();
		}

		// NoCurrentDateDefault makes a time-only value resolve to 0001-01-01, which then fails the
		// before-today check.
		if (DateTime.TryParse(endOnStr, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out date))
		{
			if (date >= timeProvider.GetLocalNow().Date)
			{
				return AuditValidationResult.Valid();
			}

			return AuditValidationResult.Invalid("System:Audit:EndOn: Date is before today");
		}

		return AuditValidationResult.Invalid("System:Audit:EndOn: Invalid date specified");
	}

	/// <summary>
	/// Expire and Purge apply only to the PPM client, which is the client on Windows; elsewhere
	/// they report 0 hours and Invalid.
	/// </summary>
	public AuditValidationResult ValidateExpire(out int hours)
	{
		ValidateAuditClient(out AuditClient client);

		if (client != AuditClient.PPM)
		{
			hours = 0;
			return AuditValidationResult.Invalid("System:Audit:Expire: Keyword is not supported by the audit client");
		}

		hours = systemOptions.CurrentValue?.Audit?.Expire ?? DefaultExpireInHours;

		return AuditValidationResult.Valid();
	}

	public AuditValidationResult ValidatePurge(out int hours)
	{
		ValidateAuditClient(out AuditClient client);

		if (client != AuditClient.PPM)
		{
			hours = 0;
			return AuditValidationResult.Invalid("System:Audit:Purge: Keyword is not supported by the audit client");
		}

		hours = systemOptions.CurrentValue?.Audit?.Purge ?? DefaultPurgeInHours;

		return AuditValidationResult.Valid();
	}

	/// <summary>
	/// Host applies only to the Iperius client.
	/// </summary>
	public AuditValidationResult ValidateHost(out string host)
	{
		host = string.Empty;
		ValidateAuditClient(out AuditClient client);

		if (client != AuditClient.Iperius)
		{
			return AuditValidationResult.Invalid("System:Audit:Host: Keyword is not supported by the audit client");
		}

		string? hostStr = systemOptions.CurrentValue?.Audit?.Host;

		if (string.IsNullOrEmpty(hostStr))
		{
			return AuditValidationResult.Invalid("System:Audit:Host: Keyword is not configured");
		}

		host = hostStr;

		return AuditValidationResult.Valid();
	}

	public AuditValidationResult ValidateGateway(out string url)
	{
		url = string.Empty;

		if (loginOptions.CurrentValue?.AuthenticationMethod != AuthenticationMethod.Gateway)
		{
			return AuditValidationResult.Invalid("TALMEVIO/Gateway is not the configured authentication method");
		}

		if (gatewayOptions.CurrentValue?.GatewayUrl is null)
		{
			return AuditValidationResult.Invalid("No TALMEVIO/Gateway URL is configured");
		}
			
		url = gatewayOptions.CurrentValue?.GatewayUrl;
			
		return AuditValidationResult.Valid();
	}

	/// <summary>
	/// The client is chosen by operating system, not configuration: the DRV utility's on Windows, the
	/// service's own elsewhere, as AddAudit registers their reporters. requestedClient None skips the
	/// mismatch check, so the result is then always Valid.
	/// </summary>
	public AuditValidationResult ValidateAuditClient(out AuditClient client, AuditClient requestedClient = AuditClient.None)
	{
		client = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? AuditClient.DRVX : AuditClient.PPM;

		if (requestedClient != AuditClient.None && client != requestedClient)
		{
			return AuditValidationResult.Invalid($"System:Audit is not configured to use the {requestedClient} audit client");
		}
		
		return AuditValidationResult.Valid();
	}
}

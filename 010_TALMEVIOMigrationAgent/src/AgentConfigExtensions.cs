/*
 * Helpers for the agent's AgentConfig: they resolve scan and config-update intervals, overlay one
 * config onto another, apply the interval fields from an AgentScanConfiguration, and save or load
 * the config as JSON. Merge and Update change the target object in place. LoadFromFile reports
 * failures by logging and returning null rather than throwing.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.Logging;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using Newtonsoft.Json;

namespace TALMEVIO.Migration.Agent;

public static class AgentConfigExtensions
{
	/// <summary>
	/// These are built-in intervals in seconds: a day after a successful scan, an hour after a
	/// failed scan or a successful config update, and two minutes after a failed update. Any other
	/// enum value gets 60.
	/// </summary>
	public static int GetDefaultSecondsBetween(AgentConfigTimes timeType)
	{
		return timeType switch
		{
			AgentConfigTimes.SecondsBetweenScansSuccess => 86400, 
			AgentConfigTimes.SecondsBetweenScansFail => 3600, 
			AgentConfigTimes.SecondsBetweenConfigUpdatesSuccess => 3600, 
			AgentConfigTimes.SecondsBetweenConfigUpdatesFail => 120, 
			_ => 60, 
		};
	}

	/// <summary>
	/// A value set in the config wins, then the caller's defaultSeconds, then the built-in default.
	/// For example, with SecondsBetweenScansFail unset and no defaultSeconds, the result is 3600.
	/// </summary>
	public static int GetSecondsBetween(this AgentConfig config, AgentConfigTimes timeType, int? defaultSeconds = null)
	{
		// Enum values without a matching config property map to null, so they always fall through
		// to a default.
		int? configuredSeconds = timeType switch
		{
			AgentConfigTimes.SecondsBetweenScansSuccess => config.SecondsBetweenScansSuccess, 
			AgentConfigTimes.SecondsBetweenScansFail => config.SecondsBetweenScansFail, 
			AgentConfigTimes.SecondsBetweenConfigUpdatesSuccess => config.SecondsBetweenConfigUpdatesSuccess, 
			AgentConfigTimes.SecondsBetweenConfigUpdatesFail => config.SecondsBetweenConfigUpdatesFail, 
			_ => null, 
		};
		return configuredSeconds ?? defaultSeconds ?? GetDefaultSecondsBetween(timeType);
	}

	/// <summary>
	/// Only the fields that newConfig actually sets (non-null values, and KnownDevices only when
	/// non-empty) overwrite previousConfig. Unset fields keep their previous values.
	/// </summary>
	public static void Merge(this AgentConfig previousConfig, AgentConfig newConfig)
	{
		if (newConfig.IsMigrationActive.HasValue)
		{
			previousConfig.IsMigrationActive = newConfig.IsMigrationActive;
		}
		if (newConfig.AgentConfigFilename != null)
		{
			previousConfig.AgentConfigFilename = newConfig.AgentConfigFilename;
		}
		if (newConfig.Workstation.HasValue)
		{
			previousConfig.Workstation = newConfig.Workstation;
			// Workstation and PrintServer are kept as opposites of each other.
			previousConfig.PrintServer = !previousConfig.Workstation;
		}
		if (newConfig.PrintServer.HasValue)
		{
			// This runs after the Workstation branch, so when newConfig sets both flags,
			// PrintServer decides the outcome and Workstation becomes its opposite.
			previousConfig.PrintServer = newConfig.PrintServer;
			previousConfig.Workstation = !previousConfig.PrintServer;
		}
		if (newConfig.ScanTarget != null)
		{
			previousConfig.ScanTarget = newConfig.ScanTarget;
		}
		if (newConfig.SecondsBetweenScansSuccess.HasValue)
		{
			previousConfig.SecondsBetweenScansSuccess = newConfig.SecondsBetweenScansSuccess;
		}
		if (newConfig.SecondsBetweenScansFail.HasValue)
		{
			previousConfig.SecondsBetweenScansFail = newConfig.SecondsBetweenScansFail;
		}
		if (newConfig.SecondsBetweenConfigUpdatesSuccess.HasValue)
		{
			previousConfig.SecondsBetweenConfigUpdatesSuccess = newConfig.SecondsBetweenConfigUpdatesSuccess;
		}
		if (newConfig.SecondsBetweenConfigUpdatesFail.HasValue)
		{
			previousConfig.SecondsBetweenConfigUpdatesFail = newConfig.SecondsBetweenConfigUpdatesFail;
		}
		if (newConfig.UploadTarget != null)
		{
			previousConfig.UploadTarget = newConfig.UploadTarget;
		}
		if (newConfig.UploadTargetKey != null)
		{
			previousConfig.UploadTargetKey = newConfig.UploadTargetKey;
		}
		if (newConfig.SuppressConfigUpdate.HasValue)
		{
			previousConfig.SuppressConfigUpdate = newConfig.SuppressConfigUpdate;
		}
		if (newConfig.TestClientAction != null)
		{
			previousConfig.TestClientAction = newConfig.TestClientAction;
		}
		if (newConfig.HideConsole.HasValue)
		{
			previousConfig.HideConsole = newConfig.HideConsole;
		}
		if (newConfig.RunBetweenScans.HasValue)
		{
			previousConfig.RunBetweenScans = newConfig.RunBetweenScans;
		}
		if (newConfig.Debug.HasValue)
		{
			previousConfig.Debug = newConfig.Debug;
		}
		if (newConfig.Trace.HasValue)
		{
			previousConfig.Trace = newConfig.Trace;
		}
		// An empty list never clears the previous devices. A non-empty list replaces them with a
		// copy, so later changes to newConfig's list do not leak into previousConfig.
		if (newConfig.KnownDevices != null && newConfig.KnownDevices.Count > 0)
		{
			previousConfig.KnownDevices = new List<string>(newConfig.KnownDevices);
		}
		if (newConfig.DelayBeforeStart.HasValue)
		{
			previousConfig.DelayBeforeStart = newConfig.DelayBeforeStart;
		}
	}

	/// <summary>
	/// Only the run flag and the four interval fields are taken from the scan configuration, and
	/// only the ones that have a value.
	/// </summary>
	public static void Update(this AgentConfig config, AgentScanConfiguration scanConfig)
	{
		if (scanConfig.RunBetweenScans.HasValue)
		{
			config.RunBetweenScans = scanConfig.RunBetweenScans.Value;
		}
		if (scanConfig.SecondsBetweenScansSuccess.HasValue)
		{
			config.SecondsBetweenScansSuccess = scanConfig.SecondsBetweenScansSuccess.Value;
		}
		if (scanConfig.SecondsBetweenScansFail.HasValue)
		{
			config.SecondsBetweenScansFail = scanConfig.SecondsBetweenScansFail.Value;
		}
		if (scanConfig.SecondsBetweenConfigUpdatesSuccess.HasValue)
		{
			config.SecondsBetweenConfigUpdatesSuccess = scanConfig.SecondsBetweenConfigUpdatesSuccess.Value;
		}
		if (scanConfig.SecondsBetweenConfigUpdatesFail.HasValue)
		{
			config.SecondsBetweenConfigUpdatesFail = scanConfig.SecondsBetweenConfigUpdatesFail.Value;
		}
	}

	/// <summary>
	/// An existing file is overwritten with the whole config as JSON.
	/// </summary>
	public static void SaveToFile(this AgentConfig config, string filePath)
	{
		string contents = JsonConvert.SerializeObject(config);
		System.IO.File.WriteAllText(filePath, contents);
	}

	/// <summary>
	/// This returns null when the file is missing or when reading or parsing throws. Both cases are
	/// logged. JSON holding just null also yields null.
	/// </summary>
	public static AgentConfig? LoadFromFile(string filePath)
	{
		if (!System.IO.File.Exists(filePath))
		{
			Log.Error("AgentConfig file not found at path " + filePath);
			return null;
		}
		try
		{
			string json = System.IO.File.ReadAllText(filePath);
			return JsonConvert.DeserializeObject<AgentConfig>(json);
		}
		catch (Exception exception)
		{
			Log.Error($"Could not load agent config from {filePath} - {exception}");
		}
		return null;
	}
}

/*
 * Watches one registry key on a background task and raises RegistryKeyChanged with the monitored
 * values whose data differs after a change notification. Each loop pass reopens the key, snapshots
 * every name in ValuesToMonitor, arms a one-shot change notification, and then waits for either
 * that notification or cancellation. Stop only waits for the task, so the token given to Start
 * must be cancelled before Stop returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using TALMEVIO.Logging;
namespace TALMEVIO.Win32
{
	[SupportedOSPlatform("windows")]
	public class RegistryKeyMonitor
	{
		private Task _task;

		public RegistryKey BaseKey { get; }
		public string SubKeyPath { get; }
		/// <summary>
		/// Names may be added at any time. Because the snapshot is rebuilt on every pass, an
		/// addition takes effect at the next notification cycle.
		/// </summary>
		public ConcurrentBag<string> ValuesToMonitor { get; }
		public event RegistryKeyChangeEvent RegistryKeyChanged;
		public delegate void RegistryKeyChangeEvent(RegistryKeyMonitor monitor, RegistryKeyChangeEventArgs e);
		public RegistryKeyMonitor(RegistryHive hive, string subKeyPath, RegistryView? view = null)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			BaseKey = RegistryKey.OpenBaseKey(hive, view ?? RegistryView.Default);
			SubKeyPath = subKeyPath;
			ValuesToMonitor = [];
		}
		public void Start(CancellationToken cancellationToken)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			_task = Task.Run(() =>
			{
				Log.Trace($"Starting registry key notification loop");
				while (!cancellationToken.IsCancellationRequested)
				{
					MonitorKey(cancellationToken);
				}
			}, cancellationToken);
		}
		private void MonitorKey(CancellationToken cancellationToken)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			using var watchedKey = BaseKey.OpenSubKey(SubKeyPath) ?? throw new WindowsException("Registry key not found");
			Dictionary<string, object> valueSnapshot = [];
			// Duplicate names in the bag collapse into one dictionary entry. A value that does not
			// exist yet is recorded as null, so its later creation counts as a change.
			foreach (var valueName in ValuesToMonitor) { valueSnapshot[valueName] = watchedKey.GetValue(valueName); }
			using AutoResetEvent eventHandle = new(false);
			WaitHandle[] handles = [eventHandle, cancellationToken.WaitHandle];
			// The false argument watches only this key and not its subkeys. The final true makes
			// the call return at once and signal eventHandle later, which lets the wait below also
			// watch for cancellation.
			int result = UnsafeNativeMethods.RegNotifyChangeKeyValue(watchedKey.Handle, false, RegistryChangeNotificationFilter.Value, eventHandle.SafeWaitHandle, true);
			if (result != 0) { throw new WindowsException(result, $"Error registering for key notification change"); }
			// WaitAny returns 0 only for the registry event and 1 for cancellation. With no
			// subscribers the comparison is skipped and the loop simply re-arms.
			if (WaitHandle.WaitAny(handles) != 0 || cancellationToken.IsCancellationRequested || RegistryKeyChanged == null) { return; }
			Dictionary<string, object> changedValues = [];
			foreach (var valueName in valueSnapshot.Keys)
			{
				var value = watchedKey.GetValue(valueName);
				// A value compares by Object.Equals against its snapshot. A null-to-data
				// transition, or the reverse, counts as a change.
				if (!Object.Equals(valueSnapshot[valueName], value))
				{
					changedValues.Add(valueName, value);
				}
			}

			// ChangedValues can be empty when the notification came from a value not in
			// ValuesToMonitor, or when nothing is being monitored.
			RegistryKeyChanged?.Invoke(this, new RegistryKeyChangeEventArgs() { ChangedValues = changedValues });
		}
		public void Stop()
		{
			_task.Wait();
		}
	}

	public class RegistryKeyChangeEventArgs : EventArgs
	{
		public Dictionary<string, object> ChangedValues { get; set; }
	}
}

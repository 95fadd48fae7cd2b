/*
 * Sorts known-device patterns into exact names, prefixes (a trailing "*") and suffixes (a leading
 * "*"), then matches printer names against them. A lone "*" becomes an empty prefix that matches
 * every name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Migration.Agent;

public class KnownDevices
{
	public HashSet<string> FullDeviceNames { get; }

	public List<string> DevicePrefixes { get; }

	public List<string> DeviceSuffixes { get; }

	public KnownDevices(IEnumerable<string> knownDevices)
	{
		FullDeviceNames = new HashSet<string>();
		DevicePrefixes = new List<string>();
		DeviceSuffixes = new List<string>();
		foreach (string knownDevice in knownDevices)
		{
			// The trailing "*" is tested first, so "*X*" becomes the prefix "*X".
			if (knownDevice.EndsWith("*"))
			{
				DevicePrefixes.Add(knownDevice.Substring(0, knownDevice.Length - 1));
			}
			else if (knownDevice.StartsWith("*"))
			{
				DeviceSuffixes.Add(knownDevice.Substring(1));
			}
			else
			{
				FullDeviceNames.Add(knownDevice);
			}
		}
	}

	public bool IsKnownDevice(string printerName)
	{
		// Exact names are compared without regard to case. Prefix and suffix checks use the
		// default StartsWith and EndsWith, which are case-sensitive.
		if (!FullDeviceNames.Contains(printerName, StringComparer.OrdinalIgnoreCase) && !DevicePrefixes.Any((string prefix) => printerName.StartsWith(prefix)))
		{
			return DeviceSuffixes.Any((string suffix) => printerName.EndsWith(suffix));
		}
		return true;
	}
}

using TALMEVIO.Logging;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TALMEVIO.VPSX;

/// <summary>
/// Helpers that find the server's start-up INI file through its service registry entry, and read
/// the root folder and system settings from it.
/// </summary>
public static class VpsxUtils
{
	[SupportedOSPlatform("windows")]
	public static string FindVpsStartIniPath()
	{
		// Check if the OS is Windows
		if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			// Checked at run time as well, because the attribute only produces a build warning.
			throw new PlatformNotSupportedException("Cannot determine vpsstart.ini on non-windows platforms");
		}

		// Open the registry key for the LRSVPSX service
		using var registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\LRSVPSX");
		if (registryKey is null)
		{
			throw new Exception("LRSVPSX service not found.");
		}

		// Retrieve the value of ImagePath key
		var imagePath = registryKey.GetValue("ImagePath")?.ToString();
		if (imagePath is null)
		{
			throw new Exception("ImagePath for LRSVPSX service not found.");
		}

		// Find the '-f' argument in ImagePath
		var startFlag = imagePath.IndexOf(" -f ", StringComparison.Ordinal);
		if (startFlag == -1)
		{
			throw new Exception("ImagePath for LRSVPSX service does not specify a -f parameter");
		}

		// Extracting the path argument that follows '-f'
		var path = imagePath.Substring(startFlag + 4);
		// Example: "svc.exe -f "C:\My Dir\vpsstart.ini" -x" gives C:\My Dir\vpsstart.ini. With no
		// closing quote the rest of the string is kept.
		if (path.Length > 0 && path[0] == '"')
		{
			// Handle quoted paths
			path = path.Substring(1);
			var endQuote = path.IndexOf('"');
			if (endQuote != -1)
			{
				path = path.Substring(0, endQuote);
			}
		}
		else
		{
			// Handle unquoted paths
			var spaceIndex = path.IndexOf(' ');
			if (spaceIndex != -1)
			{
				path = path.Substring(0, spaceIndex);
			}
		}

		// Check the existence of the file at the extracted path
		if (!System.IO.File.Exists(path))
		{
			throw new Exception($"Determined the VPSX ini file to be '{path}', but it does not exist.");
		}

		return path;
	}

	/// <summary>
	/// Finds the path of the VPSX root directory
	/// </summary>
	/// <exception cref="Exception">Thrown if the path cannot be determined</exception>
	[SupportedOSPlatform("windows")]
	public static string FindVpsxRoot()
	{
		// FindVpsStartIniPath throws rather than return null, so the null check is only a guard.
		var vpsstartIni = FindVpsStartIniPath();
		if (vpsstartIni == null)
		{
			throw new Exception("Could not determine path to vpsstart.ini in order to determine VPSX root directory");
		}

		// A SERVROOT line in the file wins; otherwise the folder holding the INI file is the root.
		var servRoot = ReadServrootFromVpsStartIni(vpsstartIni);
		if (servRoot != null)
		{
			// A trailing separator is removed so callers can join sub-paths in the same form
			// whether or not the setting had one.
			return servRoot.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
		}
		else
		{
			return System.IO.Path.GetDirectoryName(vpsstartIni);
		}
	}

	/// <summary>
	/// Finds and parse the VPSX system info from the ini file
	/// </summary>
	/// <exception cref="Exception">Thrown if the ini path cannot be determined</exception>
	[SupportedOSPlatform("windows")]
	public static VpsxSystem FindVpsxSystemInfo()
	{
		var iniFile = FindVpsStartIniPath();
		if (iniFile == null)
		{
			throw new Exception("Could not determine path to vpsstart.ini in order to load VPSX system info");
		}

		var ini = new VpsxIniSerializer<VpsxSystem>();
		return ini.Deserialize(iniFile);
	}

	/// <summary>
	/// Finds and parse the VPSX system info from the ini file
	/// </summary>
	/// <exception cref="Exception">Thrown if the ini path cannot be determined</exception>
	[SupportedOSPlatform("windows")]
	public static async System.Threading.Tasks.Task<VpsxSystem> FindVpsxSystemInfoAsync()
	{
		var iniFile = FindVpsStartIniPath();
		if (iniFile == null)
		{
			throw new Exception("Could not determine path to vpsstart.ini in order to load VPSX system info");
		}

		var ini = new VpsxIniSerializer<VpsxSystem>();
		return await ini.DeserializeAsync(iniFile);
	}

	/// <summary>
	/// Returns the first SERVROOT value, or null when it is missing or the file cannot be read.
	/// Read errors are logged, not thrown, so the caller falls back to the INI folder.
	/// </summary>
	private static string? ReadServrootFromVpsStartIni(string iniFile)
	{
		try
		{
			using var file = new System.IO.StreamReader(iniFile);
			string? line;
			while ((line = file.ReadLine()) != null)
			{
				// Lines starting with *, # or ; are comments. Leading spaces are not removed, so
				// an indented comment is still read as a setting.
				if (line.Length == 0 || line[0] == '*' || line[0] == '#' || line[0] == ';')
				{
					continue;
				}

				// Split happens only at the first '=', so a value that itself holds '=' stays
				// whole. The key match is exact and case-sensitive.
				var parts = line.Split(['='], 2);
				if (parts.Length == 2 && parts[0].Trim() == "SERVROOT")
				{
					return parts[1].Trim();
				}
			}
		}
		catch (Exception ex)
		{
			Log.Warn("Failed to read vpsstart.ini file from " + iniFile);
			Log.Warn(ex);
		}
		return null;
	}
}

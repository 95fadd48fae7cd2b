/*
 * Finds the drvaddprt.exe tool and runs it for a VPSX URL. Its output is forwarded to the log, and
 * its exit code is returned as DrvAddPrtResults.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Versioning;
using TALMEVIO.Logging;
using TALMEVIO.VPSX.PDM;

namespace TALMEVIO.Migration.Agent;

[SupportedOSPlatform("windows")]
public class DrvAddPrt
{
	/// <summary>
	/// The path is resolved once, on first use of the type, and is not re-checked. Exists tells
	/// whether the file is actually there.
	/// </summary>
	public static readonly string DrvAddPrtPath = GetDrvAddPrtPath();

	private static string GetDrvAddPrtPath()
	{
		try
		{
			using PdmInfo pdmInfo = new PdmInfo(null, false);
			return System.IO.Path.Combine(pdmInfo.GetInstallDirectory(), "drvaddprt.exe");
		}
		catch (Exception arg)
		{
			Log.Error($"Failed to determine PDM location from registry: {arg}");
			Log.Warn("Attempting to fallback to default location...");
		}
		// ProgramW6432 points to the 64-bit Program Files folder even in a 32-bit process.
		// SpecialFolder.ProgramFiles is used when that variable is unset.
		string defaultRootPath = (Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
		return System.IO.Path.Combine(defaultRootPath, "TALMEVIO", "VPSX Printer Driver Management", "drvaddprt.exe");
	}

	public static bool Exists()
	{
		return System.IO.File.Exists(DrvAddPrtPath);
	}

	public static DrvAddPrtResults Run(string vpsxUrl, bool isDefault)
	{
		string arguments = vpsxUrl + " -n -m 999";
		if (isDefault)
		{
			arguments += " -d";
		}
		Process process = new Process
		{
			StartInfo = 
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				CreateNoWindow = true,
				FileName = DrvAddPrtPath,
				Arguments = arguments
			}
		};
		try
		{
			// The tool's stdout is logged as info and its stderr as warnings, line by line, while
			// it runs.
			process.OutputDataReceived += delegate(object? sender, DataReceivedEventArgs args)
			{
				Log.Info(args.Data);
			};
			process.ErrorDataReceived += delegate(object? sender, DataReceivedEventArgs args)
			{
				Log.Warn(args.Data);
			};
			Log.GetLogger<DrvAddPrt>().LogEvent(LogEvents.Instance.AgentExecutingDrvAddPrt, DrvAddPrtPath + " " + arguments);
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			// The parameterless WaitForExit also waits for the asynchronous output readers to
			// drain, so no log lines arrive after this returns.
			process.WaitForExit();
			// The exit code is cast directly, so codes that have no named DrvAddPrtResults member
			// pass through as unnamed values.
			DrvAddPrtResults result = (DrvAddPrtResults)process.ExitCode;
			return result;
		}
		finally
		{
			((IDisposable)process)?.Dispose();
		}
	}
}

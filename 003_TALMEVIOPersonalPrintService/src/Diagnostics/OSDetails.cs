/*
 * Collects operating system details for diagnostics. A base type snapshots runtime information
 * when it is constructed, and per-platform subclasses add data through a static BuildAsync
 * factory. The Linux factory parses /etc/os-release into JSON and, for recognized distributions,
 * lists installed packages. The Windows factory converts systeminfo output to JSON through
 * PowerShell, and the macOS factory keeps system_profiler text as is. The Windows and macOS
 * factories catch any failure, print its stack trace to standard error and return the partly
 * filled object, while the Linux factory lets exceptions from the file read, parsing or process
 * run propagate.
 */
using TALMEVIO.PersonalPrint.Service.Process;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics;

internal class OSDetails
{
    /// <summary>
    /// All four values are read from RuntimeInformation when the object is created, so they
    /// describe the current process.
    /// </summary>
    public string FrameworkDescription { get; } = RuntimeInformation.FrameworkDescription;
    public Architecture OSArchitecture { get; set; } = RuntimeInformation.OSArchitecture;
    public Architecture ProcessArchitecture { get; } = RuntimeInformation.ProcessArchitecture;
    public string OSDescription { get; } = RuntimeInformation.OSDescription;
}

internal class LinuxOSDetails : OSDetails
{
    public LinuxSystemInfo SystemInfo { get; } = new();

    internal static async Task<LinuxOSDetails> BuildAsync()
    {
        var details = new LinuxOSDetails();
        var output = await File.ReadAllTextAsync("/etc/os-release");
        // Turns KEY="value" lines into JSON pairs, e.g. A="b c" becomes "A": "b c". Comment
        // lines starting with '#' are skipped; every other non-blank line must contain '='.
        var release = string.Join(",", output
            .Split(Environment.NewLine, StringSplitOptions.None)
            .Where(line => !string.IsNullOrWhiteSpace(line) && !line.TrimStart().StartsWith('#'))
            .Select(line => line.Split("=", StringSplitOptions.None))
            .Select(entry => $"\"{entry[0]}\": \"{entry[1].TrimStart('"').TrimEnd('"')}\""));
        details.SystemInfo.Release = JsonDocument.Parse("{" + release + "}").RootElement;

        // Both stay null when no distribution keyword matches, so no process runs and Packages
        // keeps its empty array.
        string? processName = null;
        string? processArgs = null;
        // Matching is a substring search over the whole os-release text, so a derivative that
        // names debian anywhere, such as in ID_LIKE, also selects dpkg-query. The Debian check
        // runs first and wins if both families match.
        if (output.Contains("ubuntu", StringComparison.OrdinalIgnoreCase) ||
            output.Contains("debian", StringComparison.OrdinalIgnoreCase))
        {
            processName = "dpkg-query";
            processArgs = "--show -f \"${Package}\t${Architecture}\t${Version}\n\"";
        }
        else if (output.Contains("centos", StringComparison.OrdinalIgnoreCase) ||
            output.Contains("rhel", StringComparison.OrdinalIgnoreCase))
        {
            processName = "rpm";
            processArgs = "-qa --queryformat \"%{NAME}\t%{arch}\t%{version}\n\"";
        }

        if (!string.IsNullOrEmpty(processName))
        {
            var result = await ProcessHelper.StartProcessAndCaptureAllOutputAsync(processName, processArgs);
            // Each query writes one tab-separated name, architecture and version per line. Split()
            // with no arguments splits on any whitespace, so entries 0 to 2 map to those fields.
            details.SystemInfo.Packages = result.Output
                .Split(Environment.NewLine, StringSplitOptions.None)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => line.Split())
                .Select(entry => new LinuxPackage
                {
                    Name = entry[0],
                    Arch = entry[1],
                    Version = entry[2],
                })
                .ToArray();
        }

        return details;
    }

    public class LinuxSystemInfo
    {
        public JsonElement Release { get; set; }
        public LinuxPackage[] Packages { get; set; } = [];
    }

    public class LinuxPackage
    {
        public string? Name { get; set; }
        public string? Arch { get; set; }
        public string? Version { get; set; }
    }
}

internal class WindowsOSDetails : OSDetails
{
    public JsonElement SystemInfo { get; private set; }

    internal static async Task<WindowsOSDetails> BuildAsync()
    {
        var details = new WindowsOSDetails();

        try
        {
            var result = await ProcessHelper.StartProcessAndCaptureAllOutputAsync("powershell.exe", "& {systeminfo /fo CSV | ConvertFrom-Csv | ConvertTo-Json}"); ;
            details.SystemInfo = JsonDocument.Parse(result.Output).RootElement;
        }
        catch (Exception ex)
        {
            await Console.Error.WriteLineAsync(ex.StackTrace);
        }

        return details;
    }
}

internal class MacOSDetails : OSDetails
{
    /// <summary>
    /// Stays null when starting or reading system_profiler throws.
    /// </summary>
    public string SystemProfile { get; private set; }

    internal static async Task<MacOSDetails> BuildAsync()
    {
        var details = new MacOSDetails();

        try
        {
            var result = await ProcessHelper.StartProcessAndCaptureAllOutputAsync("system_profiler", "SPSoftwareDataType");
            details.SystemProfile = result.Output;
        }
        catch (Exception ex)
        {
            await Console.Error.WriteLineAsync(ex.StackTrace);
        }

        return details;
    }
}

/*
 * Gathers diagnostics about the system service into a SystemServiceDiagnosticsResult: the
 * platform's view of the service state, whether its configured local port accepts TCP connections,
 * and the reply from its HTTPS status endpoint. On macOS and Linux, the raw launchctl or systemctl
 * output is also stored as an entry in the given zip archive. Each of the three steps has its own
 * try/catch, so a failure is written to standard error and recorded as text while the other steps
 * still run.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using TALMEVIO.Cryptography;
using TALMEVIO.Extensions;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Process;
using Microsoft.Extensions.Configuration;
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    public class SystemServiceDiagnostics
    {
        /// <summary>
        /// Name passed to ServiceController to look up the Windows service.
        /// </summary>
        private const string WindowsServiceName = "LRSPPS";
        private readonly IConfiguration _config;
        private readonly HttpClient _client;

        public SystemServiceDiagnostics(IConfiguration config, HttpClient client)
        {
            _config = config;
            _client = client;
        }

        public async Task<SystemServiceDiagnosticsResult> RetrieveAsync(ZipArchive archive)
        {
            var result = new SystemServiceDiagnosticsResult();

            try
            {
                // The three platform checks are independent ifs. At most one matches, and on any
                // other platform ServiceState stays null.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    result.ServiceState = GetWindowsServiceState();
                }

                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    result.ServiceState = await GetMacServiceStateAsync(archive);
                }

                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    result.ServiceState = await GetLinuxServiceStateAsync(archive);
                }
            }
            catch (Exception e)
            {                
                await Console.Error.WriteLineAsync("ERROR: Failed to retrieve system service state");
                await Console.Error.WriteLineAsync(e.ToString());
                result.ServiceState = $"Unknown due to error: {e}";
            }


            try
            {
                result.PortScanResult = await ScanSystemServicePortAsync();
            }
            catch (Exception e)
            {               
                await Console.Error.WriteLineAsync(
                    "ERROR: Failed to check whether system service port is open");
                await Console.Error.WriteLineAsync(e.ToString());
                result.PortScanResult = $"Unknown due to error: {e}";
            }

            try
            {
                await RetrieveSystemServiceStatus(result);
            }
            catch (Exception e)
            {              
                await Console.Error.WriteLineAsync("ERROR: Failed to retrieve system service status");
                await Console.Error.WriteLineAsync(e.ToString());
                result.StatusErrorMsg = $"Unknown due to error: {e}";
            }

            return result;
        }

        private async Task<string> ScanSystemServicePortAsync()
        {
            // GetValue returns 0 when System:Port is missing, which is treated as not configured.
            var port = _config.GetValue<int>("System:Port");
            if (port == 0)
            {
                return "No System:Port configured";
            }

            using var client = new TcpClient();
            try
            {
                // Connects to the IPv4 loopback only. A TimeoutException after 5 seconds is
                // reported as TimedOut, and a socket error is reported by its code, for example
                // ConnectionRefused.
                await client.ConnectAsync("127.0.0.1", port).TimeoutAfter(TimeSpan.FromSeconds(5));
                return "Open";
            }
            catch (System.TimeoutException)
            {
                return "TimedOut";
            }
            catch (SocketException e)
            {
                return e.SocketErrorCode.ToString();
            }
        }

        private async Task RetrieveSystemServiceStatus(SystemServiceDiagnosticsResult result)
        {
            var port = _config.GetValue<int>("System:Port");
            if (port == 0)
            {
                result.StatusErrorMsg = "No System:Port configured";
                return;
            }

            // A non-success status leaves StatusResult null but still records the code and reason
            // phrase. A failed request throws and is caught in RetrieveAsync, which sets
            // StatusErrorMsg.
            using var rsp = await _client.GetAsync(new Uri($"https://127.0.0.1:{port}/api/system/status"));
            result.StatusCode = rsp.StatusCode;
            result.StatusReasonPhrase = rsp.ReasonPhrase;
            if (rsp.IsSuccessStatusCode)
            {
                try
                {
                    // Deserialization errors are caught here, so a bad body does not discard the
                    // status code already recorded.
                    var deserialized = await rsp.DeserializeAsync<SystemServiceStatus>(new DefaultJsonObjectSerializer());
                    result.StatusResult = deserialized.DeserializedContent;
                }
                catch (Exception e)
                {
                    result.StatusErrorMsg = $"Failed to deserialize status response: {e}";
                }
            }
        }

        [SupportedOSPlatform("windows")]
        private static string GetWindowsServiceState()
        {
            try
            {
                // An ArgumentException from the lookup is reported as "Service not found"; any
                // other exception reaches the catch in RetrieveAsync.
                return new ServiceController(WindowsServiceName).Status.ToString();
            }
            catch (ArgumentException)
            {
                return "Service not found";
            }
        }

        [SupportedOSPlatform("osx")]
        private static async Task<string> GetMacServiceStateAsync(ZipArchive archive)
        {
            var result = await ProcessHelper.StartProcessAndCaptureAllOutputAsync(
                "launchctl", "print system/com.talmevio.personalprint.system.service", CancellationToken.None, true);
            // Only the captured text is used, so the process object is disposed immediately. A
            // null result falls back to placeholder text below.
            result?.Process?.Dispose();

            // The raw output goes into the archive before parsing, so it is kept even when no
            // state is found.
            await using var fs = archive.CreateEntry("system-service-launchctl-status.txt").Open();
            await using var writer = new StreamWriter(fs);
            await writer.WriteAsync(result?.Output ?? "No output received from launchctl");
            var output = result?.Output ?? string.Empty;
            // Takes the first token after "state =", so a line "state = running" yields "running".
            var match = Regex.Match(output, @"\s*state\s*=\s*(\S*)", RegexOptions.Singleline);
            return match is { Success: true, Groups.Count: > 1 } ? match.Groups[1].Value.Trim() : "No state found";
        }

        [SupportedOSPlatform("linux")]
        private static async Task<string> GetLinuxServiceStateAsync(ZipArchive archive)
        {
            var result = await ProcessHelper.StartProcessAndCaptureAllOutputAsync(
                "systemctl", "show personalPrintService.service", CancellationToken.None, true);
            result?.Process?.Dispose();

            await using var fs = archive.CreateEntry("system-service-systemctl-status.txt").Open();
            await using var writer = new StreamWriter(fs);
            await writer.WriteAsync(result?.Output ?? "No output received from systemctl");
            var output = result?.Output ?? string.Empty;
            var state = string.Empty;
            var subState = string.Empty;

            // Expects key=value lines as printed by systemctl show. The split stops at the first
            // '=', so values containing '=' stay whole. Keys are matched case-insensitively after
            // trimming, and a later duplicate overwrites an earlier one.
            var lines = output.Split("\n");            
            foreach (var line in lines)
            {
                var parts = line.Split("=", 2);
                if (parts.Length != 2)
                {
                    continue;
                }

                switch (parts[0].Trim().ToLowerInvariant())
                {
                    case "activestate" :
                        state = parts[1];
                        break;
                    case "substate" :
                        subState = parts[1];
                        break;
                }
            }

            if (string.IsNullOrEmpty(state))
            {
                return "No state found";
            }

            // For ActiveState=active and SubState=running this returns "active (running)"; without
            // a sub-state it returns just the active state.
            return string.IsNullOrEmpty(subState) ? state : $"{state} ({subState})";
        }
    }
}

/*
 * Collects service diagnostics, the effective configuration, local configuration files, OS
 * details, redacted service URIs and log files into one zip archive for support.
 * BuildSupportPayload opens the archive at the given path and writes each part as an entry in a
 * fixed order, with entry streams opened and disposed one after another. Most file entries go
 * through ResolveEntryPath, which maps a source directory to a named folder inside the archive. On
 * Windows, ArchiveWindowsOnlyFiles adds driver logs, driver-management files and an exported
 * registry key. A failure in the diagnostics step or in the Windows extras is reported and
 * skipped, while an exception elsewhere ends the build with whatever entries were already written.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Serilog;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using System.Diagnostics;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics;

public class SupportPayloadBuilder
{
    /// <summary>
    /// Read for the effective-config dump, the log and custom config paths, and the URLs bound into
    /// GeneralServiceConfig.
    /// </summary>
    private readonly IConfiguration _config;
    /// <summary>
    /// Supplies the object serialized as system-service-diagnostics.json; it is also handed the
    /// archive itself.
    /// </summary>
    private readonly SystemServiceDiagnostics _sysServiceDiagnostics;

    public SupportPayloadBuilder(IConfiguration config, SystemServiceDiagnostics sysServiceDiagnostics)
    {
        _config = config;
        _sysServiceDiagnostics = sysServiceDiagnostics;
    }

    /// <summary>
    /// Writes the entries in order: service diagnostics, effective config, files under
    /// LocalAppData, *.json and *.xml under CommonAppData, the custom config or a NOT FOUND marker,
    /// Windows extras, paths.json, os.json, uri-proxy-info.json and the log files.
    /// </summary>
    public async Task BuildSupportPayload(string archivePath)
    {
        ArgumentNullException.ThrowIfNull(archivePath, nameof(archivePath));
        
        // ensure archivePath has a filename
        var name = Path.GetFileNameWithoutExtension(archivePath);
        if (name == null) throw new ArgumentException($"Invalid archive path of {archivePath} - requires full filename", nameof(archivePath));
        
        // An existing file is truncated and overwritten, so an earlier archive at the same path is
        // replaced rather than appended to.
        var mode = File.Exists(archivePath) ? FileMode.Truncate : FileMode.Create;
        await using var logArchiveStream = new FileStream(archivePath, mode);
       
        // In Create mode only one entry stream can be open at a time, which is why every entry
        // stream below is disposed before the next CreateEntry call.
        using var archive = new ZipArchive(logArchiveStream, ZipArchiveMode.Create);

        try
        {
            // Any exception from collecting or serializing the diagnostics is written to standard
            // error and the build carries on without that entry.
            var sysServiceResult = await _sysServiceDiagnostics.RetrieveAsync(archive);
            
            await using var sysServiceDiagnosticsStream = archive.CreateEntry("system-service-diagnostics.json").Open();
            await JsonSerializer.SerializeAsync(sysServiceDiagnosticsStream, sysServiceResult, new JsonSerializerOptions
            {
                WriteIndented = true,
            });
        }
        catch (Exception ex)
        {
            await Console.Error.WriteLineAsync("ERROR: Failed to generate system-service-diagnostics.json");
            await Console.Error.WriteLineAsync(ex.ToString());
        }

        // The braces dispose the writer and entry stream here, before the next entry is created.
        await using (var effectiveConfigStream = archive.CreateEntry("personal-print-manager.effective-config.json").Open())
        {
            await using var writer = new Utf8JsonWriter(effectiveConfigStream, new JsonWriterOptions
            {
                Indented = true,
            });
            writer.WriteStartObject();
            // Pairs are written sorted by key, with the full colon-separated key as the property
            // name, e.g. "System:Logging:FilePath": "<value>"; section keys that have no value of
            // their own are written with a null value.
            foreach (var (key, value) in _config.AsEnumerable().OrderBy(e => e.Key))
            {
                writer.WritePropertyName(key);
                writer.WriteStringValue(value);
            }
            writer.WriteEndObject();
        }

        Paths paths = new Paths();

        // These raw configured values are recorded in paths.json and also drive the log collection
        // at the end.
        paths.SystemLogPath = _config.GetValue<string>("System:Logging:FilePath");
        paths.UserLogPath = _config.GetValue<string>("User:Logging:FilePath");
        paths.SystemCommandLogPath = _config.GetValue<string>("System:Command:Logging:FilePath");
        paths.UserCommandLogPath = _config.GetValue<string>("User:Command:Logging:FilePath");

        // configuration and log files
        var files = Directory.GetFiles(paths.LocalAppData, "*.*", SearchOption.AllDirectories);
        // Each file is matched by name only, so a skipped name is skipped in every subdirectory.
        foreach (var file in files)
        {
            var fileInfo = new FileInfo(file);
            // The auth file and its key, audit JSON files and .log files are skipped here; logs are
            // collected later from their configured directories instead.
            if ("auth.cfg".Equals(fileInfo.Name)
                || "auth.key".Equals(fileInfo.Name)
                || fileInfo.Name.EndsWith("-audit.json")
                || fileInfo.Extension == ".log")
            {
                continue;
            }
            // ResolveEntryPath is computed before the clientConfig.json branch so both branches
            // share the same archive location.
            var entryPath = ResolveEntryPath(paths.LocalAppData, "localAppData", file);

            if ("clientConfig.json".Equals(fileInfo.Name))
            {
                var jsonString = await File.ReadAllTextAsync(file);
                
                var clientAppConfig =
                    JsonSerializer.Deserialize<ClientAppConfiguration>(jsonString, Constants.JsonSerializerOptions);
                // The key is masked rather than removed: a non-empty key becomes "******" and an
                // empty or missing key becomes null, so the entry still shows whether one was set.
                clientAppConfig.Key = !string.IsNullOrEmpty(clientAppConfig.Key) ? "******" : null;
                
                // The writer created next owns this stream, and both are disposed when the if
                // block ends, before the next file is archived.
                var configStream = archive.CreateEntry(entryPath).Open();
                await using var writer = new StreamWriter(configStream);
                await writer.WriteAsync(JsonSerializer.Serialize(clientAppConfig));
                
                continue;
            }
            // The fileShare argument asks for ReadWrite sharing so files another process still
            // holds open can be read.
            archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
        }

        // ensure we have common (machine) local app data path and read the directory.
        paths.CommonAppData = PathHelper.GetPersonalPrintManagerCommonApplicationDataPath();
        // CommonAppData is searched recursively, once per pattern, so only JSON and XML files are
        // taken from it.
        foreach (var pattern in new[] { "*.json", "*.xml" })
        {
            foreach (var file in Directory.GetFiles(paths.CommonAppData, pattern, SearchOption.AllDirectories))
            {
                var entryPath = ResolveEntryPath(paths.CommonAppData, "commonAppData", file);
                archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
            }
        }

        // When the custom config is missing, an entry named "<CustomConfigName> NOT FOUND" holding
        // a single newline records its absence.
        if (File.Exists(paths.CustomConfig))
        {
            archive.CreateEntryFromFile(paths.CustomConfig, paths.CustomConfigName, compressionLevel: null, fileShare: FileShare.ReadWrite);
        }
        else
        {
            await using var writer =
                new StreamWriter(archive.CreateEntry($"{paths.CustomConfigName} NOT FOUND").Open());
            await writer.WriteLineAsync();
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // These paths are set only on Windows, after the files are archived, and appear in
            // paths.json below.
            ArchiveWindowsOnlyFiles(archive);
            paths.WindowsDriverInstallPath = PathHelper.GetDriverInstallDir();
            paths.DrvxPath = PathHelper.GetDrvxInstallDir();
            paths.DrvxLogPath = Path.Join(PathHelper.GetDrvxInstallDir(), "drvxlog");
        }

        // paths has path alteration logic better leave this at the end in case we change something above
        await using (var pathsStream = new StreamWriter(archive.CreateEntry("paths.json").Open()))
        {
            // Serialized only now so that it reflects every path set above, including
            // CommonAppData and the Windows-only paths.
            await pathsStream.WriteAsync(JsonSerializer.Serialize(paths));
        }

        // The entry is created before the platform is checked, so on an unsupported OS the
        // exception leaves an empty os.json and the URI and log entries are never written.
        var entry = archive.CreateEntry("os.json");
        await using (var osStream = entry.Open())
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                await JsonSerializer.SerializeAsync(osStream, await MacOSDetails.BuildAsync());
            } else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                await JsonSerializer.SerializeAsync(osStream, await WindowsOSDetails.BuildAsync());
            } else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
                await JsonSerializer.SerializeAsync(osStream, await LinuxOSDetails.BuildAsync());
            } else {
                throw new PlatformNotSupportedException();
            }
        }
        
        // Binding can return null, hence the null-conditional reads; the three URLs are passed to
        // AddInfo together.
        var serviceConfig = _config.Get<GeneralServiceConfig>();
        UriProxyInfoList uriList = new UriProxyInfoList();
        uriList.AddInfo(new[] { serviceConfig?.GatewayUrl, serviceConfig?.DirectorUrl, serviceConfig?.ServerXUrl }, null);
        // The entry is written only when at least one URI was recorded, and passwords are redacted
        // before serialization.
        if (uriList.Uris.Any())
        {
            uriList.RedactPasswords();
            
            await using var uriListEntry = archive.CreateEntry("uri-proxy-info.json").Open();
            await JsonSerializer.SerializeAsync(uriListEntry, uriList, Constants.JsonSerializerOptions);
        }

        // Each entry pairs a configured log path with the config key named in error messages and a
        // fallback directory and file-name prefix; only the user log entry has extra name
        // patterns.
        LogProcessingEntry[] logPaths = new LogProcessingEntry[]
        {
            new LogProcessingEntry()
            {
                Path = paths.SystemLogPath,
                Section = "System:Logging:FilePath",
                DirDefault = PathHelper.GetDefaultSystemLogFilesPath(),
                NameDefault = "personal-print-system-service-",
            },
            new LogProcessingEntry()
            {
                Path = paths.UserLogPath,
                Section = "User:Logging:FilePath",
                DirDefault = PathHelper.GetDefaultUserLogFilesDirPath(),
                NameDefault = "personal-print-system-service-",
                AdditionalLogNames = new[] {"personal-print-manager*.log"},
            },
            new LogProcessingEntry()
            {
                Path = paths.SystemCommandLogPath,
                Section = "System:Command:Logging:FilePath",
                DirDefault = PathHelper.GetDefaultSystemLogFilesPath(),
                NameDefault = "personal-print-system-command-",
            },
            new LogProcessingEntry()
            {
                Path = paths.UserCommandLogPath,
                Section = "User:Command:Logging:FilePath",
                DirDefault = PathHelper.GetDefaultUserLogFilesDirPath(),
                NameDefault = "personal-print-user-command-",
            }
        };

        foreach (var log in logPaths)
        {
            // The configured path is split into a directory and a name prefix, e.g.
            // "/var/log/ppm/svc-.log" gives directory "/var/log/ppm" and prefix "svc-", matched
            // below as "svc-*.log"; a null or bare-name value falls back to the defaults.
            var logDir = Path.GetDirectoryName(log.Path);
            var nameFilter = Path.GetFileNameWithoutExtension(log.Path);
            if (string.IsNullOrEmpty(logDir) || string.IsNullOrEmpty(nameFilter))
            {
                await Console.Error.WriteLineAsync($"ERROR: '{log.Section}' it not properly configured (value = '{log.Path}') - Falling back to defaults");
                logDir = log.DirDefault;
                nameFilter = log.NameDefault;
            }
            
            // Only the top directory is searched; a directory that does not exist makes GetFiles
            // throw, which ends the build at this point.
            var serviceLogs = Directory.GetFiles(logDir, nameFilter + "*.log", SearchOption.TopDirectoryOnly);
            foreach (var serviceLog in serviceLogs)
            {
                var entryPath = ResolveEntryPath(logDir, "logs", serviceLog);
                archive.CreateEntryFromFile(serviceLog, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
            }

            // The extra patterns are matched in the same directory, so a file matching both the
            // prefix pattern and an extra pattern is archived twice.
            if (log.AdditionalLogNames != null && log.AdditionalLogNames.Length > 0)
            {
                foreach (var filter in log.AdditionalLogNames)
                {
                    var nameLogs = Directory.GetFiles(logDir, filter, SearchOption.TopDirectoryOnly);
                    foreach (var nameLog in nameLogs)
                    {
                        var entryPath = ResolveEntryPath(logDir, "logs", nameLog);
                        archive.CreateEntryFromFile(nameLog, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every occurrence of sourceDirectory from filePath and joins the rest under
    /// destinationDirectory. For example, source "C:\Data" and file "C:\Data\cfg\a.json" give
    /// "\cfg\a.json"; Path.Join adds no second separator, and the result becomes
    /// "localAppData/cfg/a.json".
    /// </summary>
    private static string ResolveEntryPath(string sourceDirectory, string destinationDirectory, string filePath)
    {
        var relativePath = filePath.Replace(sourceDirectory, "");
        var entryPath = Path.Join(destinationDirectory, relativePath);
        return Path.DirectorySeparatorChar != '/' ? entryPath.Replace(Path.DirectorySeparatorChar, '/') : entryPath; // zip entries use '/' separators
    }

    [SupportedOSPlatform("windows")]
    private static void ArchiveWindowsOnlyFiles(ZipArchive archive)
    {
        // Errors in this method are logged through Serilog, not written to standard error as in
        // BuildSupportPayload.
        var log = Log.ForContext(typeof(SupportPayloadBuilder));
        
        // setupapi.evt is binary file that this service doesn't know how to parse
        var mswinSetupLogPath = Path.Join(PathHelper.GetDriverInstallDir(), "setupapi.dev.log");
        if (File.Exists(mswinSetupLogPath))
        {
            // This entry name is built with Path.Join directly, not through ResolveEntryPath, so
            // its separator is not rewritten to '/'.
            archive.CreateEntryFromFile(mswinSetupLogPath, Path.Join("INF", "setupapi.dev.log"), compressionLevel: null, fileShare: FileShare.ReadWrite);
        }
        
        // VPSX Driver Management support files
        var drvxInstallDir = PathHelper.GetDrvxInstallDir();
        // The managed-printer export further down is inside this block as well, so it runs only
        // when the install directory exists.
        if (!string.IsNullOrEmpty(drvxInstallDir) && Directory.Exists(drvxInstallDir))
        {
            // The first failure here stops collection of the remaining driver-management files,
            // but the managed-printer export below is still attempted.
            try
            {
                var drvxConfig = Directory.GetFiles(drvxInstallDir, "*.ini", SearchOption.TopDirectoryOnly);
                foreach (var file in drvxConfig)
                {
                    var entryPath = ResolveEntryPath(drvxInstallDir, "drvx", file);
                    archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                }
                
                var drvxLog = Path.Join(drvxInstallDir, "drvxlog");
                if (Directory.Exists(drvxLog))
                {
                    var drvxLogs = Directory.GetFiles(drvxLog, "*.log", SearchOption.AllDirectories);
                    foreach (var file in drvxLogs)
                    {
                        var entryPath = ResolveEntryPath(drvxLog, Path.Join("drvx", "logs"), file);
                        archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                    }
                }
                
                var drvxUtmp = Path.Join(drvxInstallDir, "drvutmp");
                if (Directory.Exists(drvxUtmp))
                {
                    var drvxUtmpFiles = Directory.GetFiles(drvxUtmp, "*.log", SearchOption.AllDirectories);
                    foreach (var file in drvxUtmpFiles)
                    {
                        var entryPath = ResolveEntryPath(drvxUtmp, Path.Join("drvx", "drvutmp"), file);
                        archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                    }
                }
                
                var drvxPullservLog = Path.Join(drvxInstallDir, "pullsvc", "log");
                if (Directory.Exists(drvxPullservLog))
                {
                    var pullsvcLogs = Directory.GetFiles(drvxPullservLog, "*.log", SearchOption.AllDirectories);
                    foreach (var file in pullsvcLogs)
                    {
                        var entryPath = ResolveEntryPath(drvxPullservLog, Path.Join("drvx", "pullsvc", "logs"), file);
                        archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                    }
                }
                
                var drvxPullservPrtr = Path.Join(drvxInstallDir, "pullsvc", "prtr");
                if (Directory.Exists(drvxPullservPrtr))
                {
                    // Unlike the folders above, every file in this folder is taken, not only *.log
                    // files.
                    var prtrFiles = Directory.GetFiles(drvxPullservPrtr, "*", SearchOption.AllDirectories);
                    foreach (var file in prtrFiles)
                    {
                        var entryPath = ResolveEntryPath(drvxPullservPrtr, Path.Join("drvx", "pullsvc", "prtr"), file);
                        archive.CreateEntryFromFile(file, entryPath, compressionLevel: null, fileShare: FileShare.ReadWrite);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Failed to add driver management support files to the PPM Payload.");
            }
            
            // managed printers
            try
            {
                // The export is written to a file first because CreateEntryFromFile needs a file
                // on disk; the file is deleted again after a successful export.
                var regExportPath =
                    Path.Join(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                            Environment.SpecialFolderOption.DoNotVerify), "TALMEVIO",
                        "Personal Print Manager",
                        "managedPrinters.reg");
                var managedPrinterKey = "HKLM\\Software\\Northwind Print Systems\\VPSX Printer Driver Management\\Managed Printers";

                using var process = new System.Diagnostics.Process();
                process.StartInfo.FileName = @"reg.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.ArgumentList.Add("export");
                process.StartInfo.ArgumentList.Add(managedPrinterKey);
                process.StartInfo.ArgumentList.Add(regExportPath);
                // "/y" makes reg.exe overwrite an existing export file instead of prompting, which
                // it could not answer with no console.
                process.StartInfo.ArgumentList.Add("/y");
                process.Start();
                // Both redirected streams are read to the end before WaitForExit, so the export
                // has finished before its file is used.
                string regOutput = process.StandardOutput.ReadToEnd();
                string regError = process.StandardError.ReadToEnd();
                process.WaitForExit();
                process.Close();

                // Success is judged only by empty standard error, not by the exit code; on an
                // error the export file is neither archived nor deleted.
                if (string.IsNullOrEmpty(regError))
                {
                    // Unlike the other calls, this one passes no compressionLevel.
                    archive.CreateEntryFromFile(regExportPath, Path.Join("drvx", "managedPrinters", "managedPrinters.reg"), fileShare: FileShare.ReadWrite);
                    File.Delete(regExportPath);
                }
                else
                {
                    log.Error("Reg.exe failed to read managed printers for PPM Payload  -  " + regError);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Failed to add managed printers to the PPM Payload.");
            }
        }
    }
}

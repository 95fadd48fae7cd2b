using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using TALMEVIO.CAB;
using TALMEVIO.Logging;
using TALMEVIO.Win32.Print;
using TALMEVIO.Algorithms;
using System.Globalization;
using TALMEVIO.Win32.INF;

namespace TALMEVIO.Util.CAB
{
    /// <summary>
    /// Both helpers join values with single spaces, so the index lines read, for example, "0409
    /// 0407" and "en-US de-DE".
    /// </summary>
    public static class CabExtensions
    {
        public static string ToLcidString(this IEnumerable<DriverLanguage> languages)
        {
            return string.Join(" ", languages.Select(lang => lang.GetFormattedLCID()));
        }

        public static string ToIetfLanguageTagString(this IEnumerable<DriverLanguage> languages)
        {
            return string.Join(" ", languages.Select(lang => lang.IetfLanguageTag));
        }

    }

    public class CabUtils
    {

        // Simplestreamwriter.
        private static async Task WriteAllTextAsync(string file, string content, Encoding encoding = null)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'File.OpenWrite(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            // OpenWrite does not truncate, so writing shorter content over an existing file leaves
            // its old tail in place.
            FileStream fs = File.OpenWrite(file);
#pragma warning restore CA1416

            try
            {
                using (var writer = new StreamWriter(fs, encoding ?? Encoding.UTF8))
                {
                    // The writer now owns the stream and closes it; clearing fs stops the finally
                    // block from disposing it twice.
                    fs = null;
                    await writer.WriteAsync(content);
                }
            }
            finally { if (fs != null) fs.Dispose(); }
        }

        public enum CompressToCabRedirectProcessOutput
        {
            Unknown,
            No,
            Yes
        }

        /// <summary>
        /// Compresses a directory to a CAB file.
        /// </summary>
        /// <param name="sourceDirectory">Source directory to compress into a CAB file.</param>
        /// <param name="cabinetName">CAB file name.</param>
        /// <param name="outputDirectory">Directory the generated CAB file is placed in.</param>
        /// <param name="filesToSkip">File to skip.</param>
        /// <param name="redirectProcessOutput">Redirects the stdout/stderr.</param>
        /// <param name="additionalFiles">Additional files to include in the CAB.</param>
        /// <param name="cancellationToken">Allows this task to be cancelled.</param>
        /// <returns>async Task.</returns>
        public static async Task CompressDirectoryToCab(string sourceDirectory, string cabinetNameTemplate, string outputDirectory, ICollection<string> filesToSkip, CompressToCabRedirectProcessOutput redirectProcessOutput, ICollection<string> additionalFiles = null, CancellationToken cancellationToken = default)
        {
            // An existing CAB at this path is kept as it is, so stale contents are never rebuilt
            // here.
            string cabFilePath = Path.Combine(outputDirectory, cabinetNameTemplate);

            // if the target cab already exists, return right away.
            if (File.Exists(cabFilePath))
                return;

            CabCreator cabc = new CabCreator(cabFilePath, sourceDirectory);
            if (filesToSkip != null)
                cabc.AddFilesToSkip(filesToSkip.ToArray());

            if (additionalFiles != null)
                cabc.AddExtraFiles(additionalFiles.ToArray());

            if (redirectProcessOutput == CompressToCabRedirectProcessOutput.Yes)
            {
                cabc.StatusUpdated += (sender, e) =>
                {
                    Console.WriteLine($"CAB Creation Update ({e.CabFile}):");
                    Console.WriteLine($"   Current File:         {e.CurrentFile}");
                    Console.WriteLine($"   Current File Status:  {e.CurrentFileStatus}");
                    Console.WriteLine($"   Total Files:          {e.TotalFiles}");
                    Console.WriteLine($"   Files Processed:      {e.FilesProcessed}");
                    // When TotalFiles is 0, the division gives NaN or infinity and the cast to int
                    // does not throw.
                    Console.WriteLine($"   Progress:             {(int)(((double)e.FilesProcessed / (double)e.TotalFiles) * 100)}%");
                };
                
            }

            await cabc.CreateAsync(cancellationToken);
        }

        /// <summary>
        /// Reads an INF file and extracts the version information from the DriverVer field.
        /// </summary>
        /// <param name="infFile">The path to the INF file.</param>
        /// <returns>A string containing the version information, or "unknown" if not found.</returns>
        public static async Task<string> ReadInfVersionForCabIndexFile(string infFile)
        {
            string infVersion = "unknown";
            using (StreamReader reader = new StreamReader(infFile))
            {
                string line;
                // Only the first line whose key is exactly DriverVer counts; a line with more than
                // one '=' is skipped.
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Contains("DriverVer", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] parts = line.Split("=".ToCharArray());
                        if ((parts.Length == 2) && (parts[0].Trim().Equals("DriverVer", StringComparison.OrdinalIgnoreCase))) 
                        {
                            infVersion = parts[1].Trim();
                            break;
                        }
                    }
                }
            }

            return infVersion;
        }

        /// <summary>
        /// Whether or not to adjust the names of the CAB files to match the VPSX naming convention (directory names must be 8 char hex).
        /// </summary>
        public enum GatherPrinterCabsAdjustNamesForVpsx
        {
            Unknown,
            No,
            Yes,
            UseVpsxTemplates = Yes
        }

        /// <summary>
        /// Whether or not to restrict the gathered CABs to version 3. Windows 7/Server 2008 R2 supports printer drivers v3 and v4. v4 is preferred, but v3 drivers are more widely available from manufacturer.
        /// </summary>
        public enum GatherPrinterCabsRestrictToVersion3
        {
            Unknown,
            No, // Gather v3 and v4 drivers
            Yes // Only v3 drivers
        }

        /// <summary>
        /// Assumes we're running on a machine with the drivers deployed where we want to create CAB files from them so clients can install the printer even without
        /// the drivers being preloaded onto the system.
        /// 
        /// We also write the CAB index file which is read by the printer installer to know what driver files to download/install.
        /// 
        /// Each printer is written on their own lines, and a blank line separates each printer section:
        /// [E1264]
        /// 
        ///                IndexKey = 0000A68557
        ///   PrinterManufacturer = Xerox
        ///        PrinterOptions = AUTO Version(6.00.0320.59)
        ///       InstallPlatform = x86
        ///       InstallVersions = 8
        ///           UploadUser = user.domain
        ///           UploadHost = host.domain
        ///           UploadLCID = 0409
        ///       UploadLanguage = en-US
        ///       UploadPlatform = AMD64
        ///    UploadOSMajVersion = 6
        ///    UploadOSMinVersion = 1
        ///           UploadTime = 2012-01-25 14:39:46
        ///           InfFilename = x2eprn.inf
        ///           InfVersion = 30/01/2011
        ///           DriverCabFile = xrxB0A3B0.cab
        ///           DriverCabHash = 47719629
        ///           DriverOptions = 00000004
        ///           InfLangLCIDs = 1033
        ///           InfLangTags = en-us
        ///           InfLangRejectLCIDs =
        ///           InfLangRejectTags =
        /// </summary>
        /// <param name="outputDirectory"></param>
        /// <param name="adjustNamesForVpsx">Whether or not to adjust names for VPSX.</param>
        /// <param name="restrictToVersion3">Whether or not to restrict to version 3 drivers.</param>
        /// <param name="printerDriverNames">A list of the printer drivers to put in the index.</param>
        public static async Task<IEnumerable<GenerateDriverCabResult>> GatherPrinterCabs(string outputDirectory, GatherPrinterCabsAdjustNamesForVpsx adjustNamesForVpsx, GatherPrinterCabsRestrictToVersion3 restrictToVersion3, List<string> printerDriverNames)
        {
            // These upload values are worked out once and shared by every printer section in the
            // index.
            string domain = MachineDomainName.GetMachineDomainName();
            string machine = Environment.MachineName.ToLowerInvariant();
            string user = Win32.UserName.GetUserFullyQualifiedDomainName().ToLowerInvariant();
            string username = Environment.UserName.ToLowerInvariant();

            string uploadUser = Environment.UserName;
            if (!string.IsNullOrEmpty(user))
            {
                // For example, user "jdoe" with qualified name "corp.local" gives
                // "jdoe.corp.local".
                uploadUser = username + "." + user;
            }

            string uploadHost = machine;
            if (!string.IsNullOrEmpty(domain))
            {
                uploadHost = machine + "." + domain;
            }

            var environment = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine);
            string uploadPlatform = environment;
            string uploadTime = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}";


            // Driver names are matched exactly, with case-sensitive comparison.
            HashSet<string> driversToGet = new HashSet<string>(printerDriverNames);

            var installedDrivers = DriverInfo.GetDrivers(null, "all", 8);

#pragma warning disable CA1825 // Avoid zero-length array allocations
            // With restrictToVersion3 set to Unknown or Yes, only version 3 drivers pass.
            var driversToUse = installedDrivers.Where(driver => driversToGet.Contains(driver.Name) && ((restrictToVersion3 == GatherPrinterCabsRestrictToVersion3.No) || (driver.Version == 3))).ToList();
#pragma warning restore CA1825 // Avoid zero-length array allocations

            DriverLanguage defaultDriverLanguage = DriverLanguage.GetCurrentLanguage();
            string uploadLcid = defaultDriverLanguage.GetFormattedLCID();
            string uploadLanguage = defaultDriverLanguage.IetfLanguageTag;

            var osVersion = Environment.OSVersion;
            int uploadOsMajVersion = osVersion.Version.Major;
            int uploadOsMinVersion = osVersion.Version.Minor;

            string indexFile = Path.Combine(outputDirectory, "index");
            // File.Delete does not throw when the file is missing, so the index is always rebuilt
            // from nothing.
            File.Delete(indexFile);

            // One CAB is built per distinct INF and the builds run at the same time; drivers that
            // share an INF share a CAB.
            GenerateDriverCabResult[] generatedCabs = await Task.WhenAll(new HashSet<string>(driversToUse.Select(d => d.InfFile)).Select(inf => GenerateCab(inf, outputDirectory, adjustNamesForVpsx)).ToList());
            // This cannot hit a duplicate key, because the INF paths were made distinct above.
            Dictionary<string, GenerateDriverCabResult> cabMap = generatedCabs.ToDictionary(cab => cab.InfFile, cab => cab);

            using (StreamWriter writer = new StreamWriter(indexFile))
            {
                writer.WriteLine("Version 4");
                writer.WriteLine();



                foreach (DriverInfo driver in driversToUse)
                {

                    if (cabMap.TryGetValue(driver.InfFile, out GenerateDriverCabResult cabResult))
                    {
                        // Drivers whose CAB failed are left out of the index, but their failed
                        // results are still returned.
                        if (cabResult.Success)
                        {
                            string infVersion = await ReadInfVersionForCabIndexFile(driver.InfFile); // infVersion may be 'unknown'
                            // DriverVer reads "date,version", e.g. "01/30/2011,6.00.0320.59"; the
                            // index takes the version and the date in separate fields.
                            string[] driverVer = infVersion.Split(',', 2);
                            string infDate = driverVer[0].Trim();
                            infVersion = driverVer.Length == 2 ? driverVer[1].Trim() : "unknown";

                            string printerManufacturer = driver.Manufacturer;
                            string installVersions = "x86";
                            // Every environment other than "Windows x64" is recorded as x86.
                            if (driver.Environment == "Windows x64")

                                installVersions = "amd64";

                            string driverCabFile = Path.GetFileName(cabResult.CabPath);
                            string infFilename = Path.GetFileName(driver.InfFile);
                            // The FNV-1a 32-bit offset basis is the seed, so the hash covers the
                            // finished CAB's bytes.
                            uint driverCabHash = Algorithms.FowlerNollVo.Calculate32Bit(cabResult.CabPath, 2166136261u);
                            // For example, an index of 0x1A2B3C4D is written as 0001A2B3C4D.
                            string vpsxIndex = cabResult.Index.ToString("X11", CultureInfo.InvariantCulture);
                            IReadOnlyList<DriverLanguage> driverLanguages = GetDriverLanguages(driver);

                            // write section for printer
                            writer.WriteLine("[" + driver.Name + "]");
                            writer.WriteLine("           IndexKey = " + vpsxIndex);
                            writer.WriteLine("PrinterManufacturer = " + printerManufacturer);
                            writer.WriteLine("     PrinterOptions = AUTO Version(" + infVersion + ")");
                            writer.WriteLine("    InstallPlatform = " + installVersions);
                            writer.WriteLine("    InstallVersions = 8");
                            writer.WriteLine("         UploadUser = " + uploadUser);
                            writer.WriteLine("         UploadHost = " + uploadHost);
                            writer.WriteLine("         UploadLCID = " + uploadLcid);
                            writer.WriteLine("     UploadLanguage = " + uploadLanguage);
                            writer.WriteLine("     UploadPlatform = " + uploadPlatform);

                            writer.WriteLine($" UploadOSMajVersion = {uploadOsMajVersion}");
                            writer.WriteLine($" UploadOSMinVersion = {uploadOsMinVersion}");
                            
                            writer.WriteLine("         UploadTime = " + uploadTime);
                            writer.WriteLine("        InfFilename = " + infFilename);
                            writer.WriteLine("         InfVersion = " + infDate);
                            writer.WriteLine("      DriverCabFile = " + driverCabFile);
                            writer.WriteLine($"      DriverCabHash = {driverCabHash}");
                            writer.WriteLine($"      DriverOptions = 00000004");
                            writer.WriteLine("       InfLangLCIDs = " + driverLanguages.ToLcidString());
                            writer.WriteLine("        InfLangTags = " + driverLanguages.ToIetfLanguageTagString());
                            writer.WriteLine(" InfLangRejectLCIDs =");
                            writer.WriteLine("  InfLangRejectTags =");
                            writer.WriteLine();
                        }
                    }
                    
                }
            }

            return generatedCabs;
        }

#pragma warning disable CS1998 // This async method lacks 'await' operators and will run synchronously
        /// <summary>
        /// Generate a CAB for the specified INF, and output a result file for the CAB process.
        /// </summary>
        /// <param name="infFile">The INF file.</param>
        /// <param name="outputDirectory">The output directory for the CAB file.</param>
        /// <param name="filename">The filename of the CAB file.</param>
        /// <param name="allowOverride">Whether or not to allow overriding the CAB file if it already exists.</param>
        /// <returns>A task - always check the Success property to determine if this actually succeeded.</returns>
        public static async Task<GenerateDriverCabResult> GenerateCabFile(string infFile, string outputDirectory, string filename, bool allowOverride = false, bool redirectOutput = false, ICollection<string> additionalFiles = null)
        {
            // Every failure path returns this result with Success false and Error set, instead of
            // throwing.
            var result = new GenerateDriverCabResult()
            {
                Success = false,
                InfFile = infFile
            };

            try
            {
                if (!File.Exists(infFile))
                {
                    result.Error = new IOException("Specified driver INF file does not exist: " + infFile);
                    return result;
                }

                if (!Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }

                var fullpath = Path.Combine(outputDirectory, filename);
                if (!allowOverride && File.Exists(fullpath))
                {
                    result.Error = new IOException("Specified file '" + fullpath + "' already exists and override is not allowed.");
                    return result;
                }

                // CompressDirectoryToCab keeps an existing CAB, so an allowed override removes it
                // first.
                if (allowOverride)
                    File.Delete(fullpath);

                await CompressDirectoryToCab(Path.GetDirectoryName(infFile), filename, outputDirectory, GetDefaultFilesToSkip(infFile), redirectOutput ? CompressToCabRedirectProcessOutput.Yes : CompressToCabRedirectProcessOutput.No, additionalFiles);

                result.CabPath = fullpath;
                result.Success = true;

                return result;
            }
            catch (Exception e)
            {
                result.Error = e;
                return result;
            }
        }

        private static async Task<GenerateDriverCabResult> GenerateCab(string infFile, string outputDirectory, GatherPrinterCabsAdjustNamesForVpsx adjustNamesForVpsx = GatherPrinterCabsAdjustNamesForVpsx.Yes)
        {
            try
            {
                Log.Debug($"Generating CAB for {infFile} in {outputDirectory}...");

                // vpsx names cabs by a 'driver index'. We have to convert the filename into something VPSX can use. That's an 8
                // character hex name (hex because it uses the PHSX hex crc). The crc we use does NOT equal the actual PHSX hex crc, but its probably close enough that its compatible
                // (its the hash of the inf file name).
                string infFilename = Path.GetFileName(infFile);
                string infDir = Path.GetDirectoryName(infFile);
                string driverFolder = Path.GetFileName(infDir);
                // FNV-1 over the UTF-8 name, so the name and index stay the same from run to run.
                uint driverIndex = FowlerNollVo.Calculate32Bit(Encoding.UTF8.GetBytes(infFilename));
                string hexName = driverFolder ?? "";
                if (adjustNamesForVpsx == GatherPrinterCabsAdjustNamesForVpsx.Yes)
                    hexName = "zz" + driverIndex.ToString("X8", CultureInfo.InvariantCulture); // zz so we know it is created locally, not just a scan/copy from PDM.


                string cabfile = hexName + ".cab";
                string targetCabPath = Path.Combine(outputDirectory, cabfile);

                // The CAB is built in its own subfolder and then moved into place, so the final
                // path only ever holds a finished CAB.
                bool exists = File.Exists(targetCabPath);
                if (!exists)
                {
                    // Unique per build, so two INFs that map to the same CAB name never build into
                    // the same folder at once.
                    string tempDir = Path.Combine(outputDirectory, hexName + "_" + Guid.NewGuid().ToString("N"));
                    string tempCabPath = Path.Combine(tempDir, cabfile);

                    if (!Directory.Exists(tempDir))
                    {
                        Directory.CreateDirectory(tempDir);
                    }
                    
                    if (!exists)
                    {
                        await CompressDirectoryToCab(infDir, cabfile, tempDir, GetDefaultFilesToSkip(infFile), CompressToCabRedirectProcessOutput.No);
                    }

                    // File.Move throws if another build has put the target in place meanwhile; the
                    // catch below turns that into a failed result.
                    File.Move(tempCabPath, targetCabPath);

                    try
                    {
                        // Directory.Delete without recursion fails on a folder that is not empty,
                        // and that failure is ignored.
                        Directory.Delete(tempDir);
                    }
                    catch (Exception)
                    {
                        // ignore any errors deleting temporary folders
                    }
                }

                return new GenerateDriverCabResult() { Success = true, InfFile = infFile, CabPath = targetCabPath, AlreadyExists = exists, Index = driverIndex };
            }
            catch (Exception e)
            {
                return new GenerateDriverCabResult() { Success = false, Error = e, InfFile = infFile };
            }
        }

#pragma warning restore CS1998

        public static List<string> GetDefaultFilesToSkip(string driverInfFile)
        {
            var skipFiles = new List<string>();
            // The compiled .pnf file that sits next to the INF is left out of the CAB.
            skipFiles.Add(Path.Combine(Path.GetDirectoryName(driverInfFile), Path.GetFileNameWithoutExtension(driverInfFile) + ".pnf"));
            return skipFiles;
        }

        private static IReadOnlyList<DriverLanguage> GetDriverLanguages(DriverInfo driver)
        {
            try
            {
                using DriverINF inf = new DriverINF(driver.InfFile, "Printer");
                return (from c in inf.Cultures select new DriverLanguage(c)).ToList();
            }
            catch (Exception e)
            {
                Log.Warn($"Could not determine languages for driver '{driver.Name}: {e}");
                // When the INF cannot be parsed, the driver is marked for all languages, with LCID
                // 0000 and tag "**-**".
                return new List<DriverLanguage>() { DriverLanguage.AllLanguages };
            }
        }

        public static async Task ExtractCab(string cabFile, string outputDir, CompressToCabRedirectProcessOutput redirectProcessOutput = CompressToCabRedirectProcessOutput.No, string workingDir = null, ICollection<string> filenames = null, CancellationToken cancellationToken = default)
        {
            var cabex = new CabExtractor(cabFile, outputDir);
            if (filenames != null)
            {
                cabex.AddFilesToInclude(filenames.ToArray());
            }

            if (redirectProcessOutput == CompressToCabRedirectProcessOutput.Yes)
            {
                cabex.StatusUpdated += (sender, e) =>
                {
                    Console.WriteLine($"CAB Extraction Update ({e.CabFile}):");
                    Console.WriteLine($"   Current File:         {e.CurrentFile}");
                    Console.WriteLine($"   Current File Status:  {e.CurrentFileStatus}");
                    Console.WriteLine($"   Total Files:          {e.TotalFilesInCab}");
                    Console.WriteLine($"   Files Processed:      {e.FilesProcessed}");
                    // When TotalFilesInCab is 0, this prints a nonsense percentage rather than
                    // throwing.
                    Console.WriteLine($"   Progress:             {(int)(((double)e.FilesProcessed / (double)e.TotalFilesInCab) * 100)}%");
                };
            }

            await cabex.ExtractAsync(cancellationToken);
        }

    }
}

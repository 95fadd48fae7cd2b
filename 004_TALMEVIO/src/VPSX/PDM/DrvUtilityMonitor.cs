/*
 * Watches a folder tree for new drvu.log files and follows each one as it grows, parsing its lines
 * with DrvUtilityLogEntry.TryParse. New files are found both by a FileSystemWatcher and by a scan
 * every MonitorInterval. Both record paths in _existingLogs under _lock, so a path gets one
 * MonitorLog task. MonitorLog raises LogEntryWritten for entries passing LogTypeFilter. When the
 * log's arguments named an install or delete with a URL, it raises PrinterInstalled or
 * PrinterDeleted on the exit-code line. Stop cancels the current token and swaps in a fresh source
 * for later runs.
 */
using System.Runtime.Versioning;

namespace TALMEVIO.VPSX.PDM {
    [SupportedOSPlatform("Windows")]
    public class DrvUtilityMonitor : IDisposable {
        /// <summary>
        /// Tested as LogTypeFilter.HasFlag(entry.LogType), so only entries whose type flag is set
        /// in this value are reported.
        /// </summary>
        public DrvUtilityLogType LogTypeFilter { get; set; } = DrvUtilityLogType.All;
        /// <summary>
        /// Pause between directory scans in RunAsync; the scan picks up files the watcher did not
        /// report.
        /// </summary>
        public TimeSpan MonitorInterval { get; set; } = TimeSpan.FromSeconds(5);
        /// <summary>
        /// How long WaitForByte keeps polling at end of file before ReadLine treats the log as
        /// finished. The default 5 minutes means up to 30,000 sleeps of 10 ms.
        /// </summary>
        public TimeSpan MaxLogChangeWait { get; set; } = TimeSpan.FromMinutes(5);

        private readonly string _drvuTmpPath;
        /// <summary>
        /// Holds the files found at construction plus every path handed to MonitorLog. It is never
        /// pruned, so a path is followed at most once per monitor.
        /// </summary>
        private readonly HashSet<string> _existingLogs;
        private readonly object _lock = new object();
        private bool disposedValue;
        /// <summary>
        /// Replaced by Stop rather than reset; readers take its Token under _lock.
        /// </summary>
        private CancellationTokenSource _cts;

        public DrvUtilityMonitor() : this(null) { }

        public DrvUtilityMonitor(string? drvutmpDir) {
            _drvuTmpPath = drvutmpDir ?? GetDefaultDrvuTmpDir();
            // Logs already on disk are marked as seen, so only files that appear later are
            // followed; the enumeration throws if the folder does not exist.
            _existingLogs = new HashSet<string>(Directory.EnumerateFiles(_drvuTmpPath, "drvu.log", SearchOption.AllDirectories));
            _cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Throws InvalidOperationException when PdmInfo reports no install directory; the PdmInfo
        /// constructor itself throws when the registry has neither managed printers nor an install
        /// directory.
        /// </summary>
        public static string GetDefaultDrvuTmpDir() {
            using (PdmInfo pdmInfo = new PdmInfo()) {
                string? instDir = pdmInfo.GetInstallDirectory();
                if (instDir is null) {
                    throw new InvalidOperationException("Could not locate PDM install directory");
                }

                return Path.Combine(instDir, "drvutmp");
            }
        }

        public event EventHandler<DrvUtilityLogEntryArgs>? LogEntryWritten;
        public event EventHandler<DrvUtilityPrinterInstalledArgs>? PrinterInstalled;
        public event EventHandler<DrvUtilityPrinterDeletedArgs>? PrinterDeleted;

        /// <summary>
        /// The task returned by RunAsync is not kept, so callers that need to await it or see its
        /// exceptions should call RunAsync directly.
        /// </summary>
        public void Start() {
            Task.Run(RunAsync);
        }

        /// <summary>
        /// Runs until the token captured on entry is cancelled. A Stop ends this loop, and the
        /// fresh source Stop creates is not picked up by this run.
        /// </summary>
        public async Task RunAsync() {
            CancellationToken token;
            lock (_lock) {
                token = _cts.Token;
            }

            using (FileSystemWatcher watcher = new FileSystemWatcher(_drvuTmpPath, "drvu.log")) {
                watcher.IncludeSubdirectories = true;
                watcher.Created += OnLogFileEvent;
                watcher.Changed += OnLogFileEvent;
                watcher.EnableRaisingEvents = true;

                try {
                    while (!token.IsCancellationRequested) {
                        // Scanning before the first delay catches logs created between
                        // construction and the watcher being enabled.
                        CheckForNewLogs(token);

                        await Task.Delay(MonitorInterval, token);
                    }
                } catch (OperationCanceledException) {
                    // e.g. Task.Delay canceled due to token being canceled
                }

                watcher.Created -= OnLogFileEvent;
            }

            // Created and Changed both arrive here, and the set check means a log that keeps
            // changing starts only one monitor. It captures this run's token, so Stop also cancels
            // monitors started from events.
            void OnLogFileEvent(object sender, FileSystemEventArgs e) {
                lock (_lock) {
                    if (_existingLogs.Contains(e.FullPath)) {
                        return;
                    }

                    _existingLogs.Add(e.FullPath);
                    Task.Run(() => MonitorLog(e.FullPath, token), token);
                }
            }
        }

        /// <summary>
        /// Uses whichever token is current after the delay, not the one current when the scan was
        /// scheduled.
        /// </summary>
        public void ScheduleCheckForNewLogs(TimeSpan delay) {
            Task.Run(async () => {
                await Task.Delay(delay);

                CancellationToken token;
                lock (_lock) {
                    token = _cts.Token;
                }

                CheckForNewLogs(token);
            });
        }

        /// <summary>
        /// Starts a MonitorLog task for each drvu.log under the folder that is not yet in
        /// _existingLogs.
        /// </summary>
        private void CheckForNewLogs(CancellationToken cancellationToken) {
            HashSet<string> existing = new HashSet<string>();
            lock (_lock) {
                existing = new HashSet<string>(_existingLogs);
            }

            IEnumerable<string> newLogs = Directory.EnumerateFiles(_drvuTmpPath, "drvu.log", SearchOption.AllDirectories)
                .Where(log => !existing.Contains(log));
            lock (_lock) {
                foreach (string newLog in newLogs) {
                    // The snapshot may be stale by now, because the watcher can add a path after
                    // it is taken; this recheck under the lock prevents a second monitor.
                    if (_existingLogs.Contains(newLog)) {
                        continue;
                    }

                    _existingLogs.Add(newLog);
                    Task.Run(() => MonitorLog(newLog, cancellationToken), cancellationToken);
                }
            }
        }

        /// <summary>
        /// Monitors holding the old token only notice after their next line is read, which can take
        /// up to MaxLogChangeWait. _existingLogs is kept, so a restart does not reread logs already
        /// seen.
        /// </summary>
        public void Stop() {
            CancellationTokenSource cts;
            lock (_lock) {
                cts = _cts;
                _cts = new CancellationTokenSource();
            }

            cts.Cancel();
        }

        /// <summary>
        /// Follows one log from its start. Argument 1 is kept as the operation, and argument 2
        /// becomes the URL when the operation is install or delete. The first non-Debug,
        /// non-argument entry after the arguments ends that phase. A later exit-code line raises
        /// the printer event and returns without reporting that line. Reading also ends when
        /// ReadLine returns null, after MaxLogChangeWait with no new bytes.
        /// </summary>
        private void MonitorLog(string log, CancellationToken cancellationToken) {
            LogState state = LogState.BeforeCommandLineArgs;
            string? currentCacheProcess = null;
            string? ippUrl = null;

            using (MemoryStream ms = new MemoryStream(8 * 1024))
            using (FileStream fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 128, true)) {
                string? line;
                while ((line = ReadLine(fs, ms)) != null) {
                    if (cancellationToken.IsCancellationRequested) {
                        return;
                    }

                    if (DrvUtilityLogEntry.TryParse(log, line, out DrvUtilityLogEntry? entry)) {
                        // check the line to see if we can determine the port name for the job
                        switch (state) {
                            case LogState.BeforeCommandLineArgs:
                            case LogState.InCommandLineArgs:
                                if (entry!.IsCommandLineArgument) {
                                    state = LogState.InCommandLineArgs;
                                    switch (entry.CommandLineArgumentIndex) {
                                        case 1:
                                            currentCacheProcess = entry.CommandLineArgumentValue;
                                            break;
                                        case 2:
                                            switch (currentCacheProcess?.ToLowerInvariant()) {
                                                case "install":
                                                case "delete":
                                                    ippUrl = entry.CommandLineArgumentValue;
                                                    break;
                                            }
                                            break;
                                    }
                                    break;
                                }

                                // Entries before the first argument leave the state at
                                // BeforeCommandLineArgs, and Debug lines between arguments do not
                                // end the argument phase.
                                if (state != LogState.InCommandLineArgs || entry.LogType == DrvUtilityLogType.Debug) {
                                    break;
                                }

                                state = LogState.PastCommandLineArgs;
                                break;
                            case LogState.PastCommandLineArgs:
                                if (entry!.IsExitCode) {
                                    // Example: arguments (1) (install) and (2) (a URL), followed
                                    // later by an exit-code line, raise PrinterInstalled with that
                                    // URL; an empty URL raises nothing but still ends the log.
                                    if (!string.IsNullOrEmpty(ippUrl)) {
                                        switch (currentCacheProcess?.ToLowerInvariant()) {
                                            case "install":
                                                PrinterInstalled?.Invoke(this, new DrvUtilityPrinterInstalledArgs(ippUrl));
                                                break;
                                            case "delete":
                                                PrinterDeleted?.Invoke(this, new DrvUtilityPrinterDeletedArgs(ippUrl));
                                                break;
                                        }
                                    }
                                    return;
                                }
                                break;
                        }

                        // The URL passed is empty until argument 2 of an install or delete has
                        // been seen.
                        if (LogTypeFilter.HasFlag(entry!.LogType)) {
                            this.LogEntryWritten?.Invoke(this, new DrvUtilityLogEntryArgs(log, ippUrl ?? "", entry));
                        }
                    }
                }
            }
        }

        private enum LogState {
            BeforeCommandLineArgs,
            InCommandLineArgs,
            PastCommandLineArgs
        }

        /// <summary>
        /// Collects bytes until LF or CR LF, neither of which is included, and decodes them as
        /// UTF-8. A CR not followed by LF is kept along with the byte after it. Returns null only
        /// when no bytes were collected before WaitForByte gave up, so a final line without a
        /// terminator is still returned.
        /// </summary>
        public string? ReadLine(FileStream fs, MemoryStream ms) {
            // The caller's buffer is reused for every line, so it is cleared first.
            ms.SetLength(0);

            int val = 0;
            while ((val = WaitForByte(fs)) != -1) {
                if (val == 10) {  // LF
                    return System.Text.Encoding.UTF8.GetString(ms.ToArray());
                }

                if (val == 13) {  // CR
                    int peek = WaitForByte(fs);
                    if (peek == -1) {
                        // no more data to be read
                        break;
                    }

                    if (peek == 10) {
                        return System.Text.Encoding.UTF8.GetString(ms.ToArray());
                    }

                    ms.WriteByte((byte)val);
                    ms.WriteByte((byte)peek);
                } else {
                    ms.WriteByte((byte)val);
                }
            }

            byte[] remaining = ms.ToArray();
            if (remaining.Length == 0) {
                return null;
            }

            return System.Text.Encoding.UTF8.GetString(remaining);
        }

        /// <summary>
        /// At end of file, sleeps 10 ms and retries until a byte appears or the summed sleep time
        /// reaches MaxLogChangeWait, blocking the calling thread meanwhile.
        /// </summary>
        private int WaitForByte(FileStream fs) {  // returns the byte, or -1 if reached end of stream
            int val = fs.ReadByte();

            int maxTime = (int)this.MaxLogChangeWait.TotalMilliseconds;
            int totalTime = 0;
            while (val == -1 && totalTime < maxTime) {
                const int waitInterval = 10;  // ms
                Thread.Sleep(waitInterval);
                totalTime += waitInterval;

                val = fs.ReadByte();
            }

            return val;
        }

        /// <summary>
        /// The disposedValue guard makes repeat calls do nothing; disposing only calls Stop, and
        /// the watcher inside RunAsync ends when its token is cancelled.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    this.Stop();
                }

                disposedValue = true;
            }
        }

        public void Dispose() {
            Dispose(disposing: true);
        }
    }

    public class DrvUtilityPrinterDeletedArgs : EventArgs {
        public string IppUrl { get; }

        public DrvUtilityPrinterDeletedArgs(string ippUrl) {
            IppUrl = ippUrl;
        }
    }

    public class DrvUtilityPrinterInstalledArgs : EventArgs {
        public string IppUrl { get; }

        public DrvUtilityPrinterInstalledArgs(string ippUrl) {
            IppUrl = ippUrl;
        }
    }
}

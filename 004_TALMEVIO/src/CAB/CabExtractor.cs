/*
 * Extracts a cabinet through the native FDI API. Extract creates an FDI context with managed
 * callbacks for memory and file I/O, wraps this instance and a cancellation token in a
 * CabOperationContext, and passes that context's handle to FDICopy. FDI reports each entry to
 * NotifyImpl, which resolves the context from notification.pv and routes the call through OnNotify
 * to the handler for that notification type. OnCopyFile filters the entry, checks its destination
 * path and opens an output stream that FDI writes through the I/O callbacks; OnCloseFileInfo then
 * closes the stream and sets its timestamps. The handlers share the instance counters
 * _filesProcessed and _totalFilesInCab and report them through StatusUpdated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.CAB
{
    /// <summary>A class to read and extract a CAB file.</summary>
    public class CabExtractor
    {
        #region Methods

        /// <summary>
        /// On allocation failure this returns IntPtr.Zero instead of throwing, so FDI sees a null
        /// pointer and fails the call itself.
        /// </summary>
        private static IntPtr AllocImpl(int cb)
        {
            try
            {
                return Marshal.AllocHGlobal(cb);
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        private static void FreeImpl(IntPtr pv)
        {
            Marshal.FreeHGlobal(pv);
        }

        /// <summary>
        /// Receives every FDI notification; pv carries the CabOperationContext handle given to
        /// FDICopy. A cancelled token, an unresolvable handle or any exception returns -1, which
        /// makes FDI abort the copy. Exceptions are caught because they must not unwind through
        /// native frames.
        /// </summary>
        private static IntPtr NotifyImpl(UnsafeNativeMethods.FDINotificationType type, UnsafeNativeMethods.FDINotification notification)
        {
            try
            {
                CabOperationContext<CabExtractor> cxt;
                if (CabOperationContext<CabExtractor>.TryGetFromHandle(notification.pv, out cxt))
                {
                    if (cxt.CancellationToken.IsCancellationRequested)
                        return Negative1IntPtr;
                    return cxt.Performer.OnNotify(type, notification);
                }
                return Negative1IntPtr;
            }
            catch (Exception)
            {
                return Negative1IntPtr;
            }
        }

        private static IntPtr OnCabinetInfo(UnsafeNativeMethods.FDINotification notification)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// A zero fdie lets FDI continue with the next cabinet of a set; any error code aborts with
        /// -1.
        /// </summary>
        private static IntPtr OnNextCabinet(UnsafeNativeMethods.FDINotification notification)
        {
            if (notification.fdie == 0)
                return IntPtr.Zero;
            return Negative1IntPtr;
        }

        private static IntPtr OnPartialFile(UnsafeNativeMethods.FDINotification notification)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// This adapter and the four below it discard the error code and forward to CabFileStream,
        /// whose handles are GCHandle values rather than OS file handles.
        /// </summary>
        private static IntPtr OpenImpl(string pszFile, UnsafeNativeMethods.FnctlOpFlags oFlag, UnsafeNativeMethods.PermissionMode pMode)
        {
            int err = 0;
            return CabFileStream.Open(pszFile, oFlag, pMode, ref err, IntPtr.Zero);
        }

        private static uint ReadImpl(IntPtr hf, byte[] buffer, int count)
        {
            int err = 0;
            return CabFileStream.Read(hf, buffer, count, ref err, IntPtr.Zero);
        }

        private static uint WriteImpl(IntPtr hf, byte[] buffer, int cb)
        {
            int err = 0;
            return CabFileStream.Write(hf, buffer, cb, ref err, IntPtr.Zero);
        }

        private static int CloseImpl(IntPtr hf)
        {
            int err = 0;
            return CabFileStream.Close(hf, ref err, IntPtr.Zero);
        }

        private static int SeekImpl(IntPtr hf, int dist, int seekType)
        {
            int err = 0;
            return CabFileStream.Seek(hf, dist, seekType, ref err, IntPtr.Zero);
        }

        /// <summary>
        /// An empty include set means every entry qualifies, and the skip set wins over the include
        /// set. Both sets compare case-insensitively, so "A.TXT" matches "a.txt".
        /// </summary>
        private bool ShouldFileBeExtracted(string file)
        {
            return (FilesToInclude.Count == 0 || FilesToInclude.Contains(file)) && !FilesToSkip.Contains(file);
        }

        /// <summary>
        /// Builds a throwaway FDI context just for FDIIsCabinet. A missing file returns false
        /// without touching native code, and the CabinetInfo the call fills in is discarded.
        /// </summary>
        private bool TestForCabinet(string path)
        {
            if (!File.Exists(path))
                return false;

            var frf = new UnsafeNativeMethods.ERF();
            using (var context = UnsafeNativeMethods.FDICreate(_allocDlg, _freeDlg, _openDlg, _readDlg, _writeDlg, _closeDlg, _seekDlg, -1, frf))
            {
                if (context.IsInvalid)
                    throw new CabException("FDICreate failed", frf, new Win32Exception());

                using (var pCabinet = new CabFileStream(path, UnsafeNativeMethods.FnctlOpFlags.ReadOnly, UnsafeNativeMethods.PermissionMode.Read, FileShare.Read))
                {
                    return UnsafeNativeMethods.FDIIsCabinet(context, pCabinet.Handle, new UnsafeNativeMethods.CabinetInfo());
                }
            }
        }

        /// <summary>
        /// Unpacks an MS-DOS packed date and time. The date holds year+1980 in bits 9-15, month in
        /// bits 5-8 and day in bits 0-4; the time holds hour in bits 11-15, minute in bits 5-10 and
        /// seconds/2 in bits 0-4. For example, date 23151 gives 45+1980=2025, month 3, day 15, and
        /// time 29642 gives 14:30:20. Out-of-range fields, such as month 0, make the DateTime
        /// constructor throw, and OnCloseFileInfo catches that.
        /// </summary>
        private static DateTime DateTimeFromDos(ushort date, ushort time)
        {
            int year = ((date >> 9) & 0x7F) + 1980;
            int month = (date >> 5) & 0x0F;
            int day = date & 0x1F;

            int hour = (time >> 11) & 0x1F;
            int min = (time >> 5) & 0x3F;
            int sec = (time & 0x1F) * 2;

            return new DateTime(year, month, day, hour, min, sec);
        }

        /// <summary>
        /// Returning zero tells FDI to skip the entry and -1 aborts the whole copy. Any other value
        /// is taken as the output handle that FDI writes to and later passes back as hf in
        /// CloseFileInfo.
        /// </summary>
        private IntPtr OnCopyFile(UnsafeNativeMethods.FDINotification notification)
        {
            if (!ShouldFileBeExtracted(notification.psz1))
            {
                // Skipped entries are counted here because no output handle is opened for them, so
                // OnCloseFileInfo, which counts extracted entries, is not reached.
                _filesProcessed++;
                OnStatusUpdate(notification.psz1, FileExtractStatus.Skipping);
                return IntPtr.Zero;
            }

            OnStatusUpdate(notification.psz1, FileExtractStatus.BeginningExtraction);

            try
            {
                string outputFile;
                // An entry whose path leaves the destination directory aborts the whole extraction
                // rather than being skipped.
                if (!TryGetOutputFile(notification.psz1, out outputFile))
                    return Negative1IntPtr;
                string outputPath = Path.GetDirectoryName(outputFile);
                // Creates any subfolders named in the entry path; for example, sub\a.txt needs
                // <dest>\sub.
                Directory.CreateDirectory(outputPath);
                // The returned value is a CabFileStream GCHandle, or -1 if the file cannot be
                // created, which also aborts the copy.
                return OpenImpl(outputFile, UnsafeNativeMethods.FnctlOpFlags.ReadWrite | UnsafeNativeMethods.FnctlOpFlags.CreateAndOpen, UnsafeNativeMethods.PermissionMode.Read | UnsafeNativeMethods.PermissionMode.Write);
            }
            catch (Exception)
            {
                return Negative1IntPtr;
            }
        }

        /// <summary>
        /// Counts and reports the entry before closing, so the event shows it as processed even if
        /// the close or timestamp step fails afterwards. Returns 1 on success and -1 otherwise,
        /// which aborts FDI.
        /// </summary>
        private IntPtr OnCloseFileInfo(UnsafeNativeMethods.FDINotification notification)
        {
            IntPtr ret = Negative1IntPtr; // if there's any error, return -1.

            _filesProcessed++;

            OnStatusUpdate(notification.psz1, FileExtractStatus.ExtractionComplete);

            try
            {
                int err = 0;
                // Closes and disposes the stream opened in OnCopyFile, which also frees its
                // GCHandle.
                if (CabFileStream.Close(notification.hf, ref err, IntPtr.Zero) == 0)
                {
                    string outputFile;
                    // The path is recomputed from the entry name because only the handle, not the
                    // output path, is kept between CopyFile and CloseFileInfo.
                    if (!TryGetOutputFile(notification.psz1, out outputFile))
                        return ret;
                    var dt = DateTimeFromDos(notification.date, notification.time);
                    // Both the creation and last-write times get the timestamp stored in the
                    // cabinet.
                    File.SetCreationTime(outputFile, dt);
                    File.SetLastWriteTime(outputFile, dt);
                    return new IntPtr(1);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Resolves the entry against the full destination path, using the current directory when
        /// DestDir is null or empty, and accepts the result only if it stays under that path. The
        /// trailing separator matters: with DestDir C:\out, the path C:\outside\x would otherwise
        /// pass the prefix test. An entry ..\x.txt resolves to C:\x.txt and is rejected.
        /// </summary>
        private bool TryGetOutputFile(string entryName, out string outputFile)
        {
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(DestDir) ? "." : DestDir);
            if (!Path.EndsInDirectorySeparator(baseDir))
                baseDir += Path.DirectorySeparatorChar;
            outputFile = Path.GetFullPath(Path.Combine(baseDir, entryName));
            return outputFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes the value FDI passes in iFolder only while the total is still zero; later
        /// Enumerate notifications leave it unchanged.
        /// </summary>
        private IntPtr OnEnumerate(UnsafeNativeMethods.FDINotification notification)
        {
            if (_totalFilesInCab == 0)
                _totalFilesInCab = notification.iFolder;
            return IntPtr.Zero;
        }

        /// <summary>
        /// Notification types not listed fall through and return zero.
        /// </summary>
        private IntPtr OnNotify(UnsafeNativeMethods.FDINotificationType type, UnsafeNativeMethods.FDINotification notification)
        {
            switch (type)
            {
                case UnsafeNativeMethods.FDINotificationType.CabinetInfo:
                    return OnCabinetInfo(notification);

                case UnsafeNativeMethods.FDINotificationType.PartialFile:
                    return OnPartialFile(notification);

                case UnsafeNativeMethods.FDINotificationType.CopyFile:
                    return OnCopyFile(notification);

                case UnsafeNativeMethods.FDINotificationType.CloseFileInfo:
                    return OnCloseFileInfo(notification);

                case UnsafeNativeMethods.FDINotificationType.NextCabinet:
                    return OnNextCabinet(notification);

                case UnsafeNativeMethods.FDINotificationType.Enumerate:
                    return OnEnumerate(notification);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Raised synchronously on the thread running FDICopy, so handlers delay extraction. An
        /// exception a handler throws is caught further up and becomes a -1 return that aborts the
        /// copy.
        /// </summary>
        protected virtual void OnStatusUpdate(string currentFile, FileExtractStatus status)
        {
            StatusUpdated?.Invoke(this, new CabExtractStatusEventArgs
            {
                CabFile = CabFile,
                DestinationDirectory = DestDir,
                FilesProcessed = _filesProcessed,
                TotalFilesInCab = _totalFilesInCab,
                CurrentFile = currentFile,
                CurrentFileStatus = status
            });
        }

        /// <summary>Extracts the specified CAB file into a given directory (inclusively or exclusively).</summary>
        /// <param name="cabFile">Path to the cabinet.</param>
        /// <param name="destDir">The destination directory for extracted files.</param>
        /// <param name="filesToInclude">Filenames to include exclusively (if any, default is to extract all).</param>
        /// <param name="filesToSkip">Files to skip (if any).</param>
        /// <param name="cancellationToken">The <see cref="System.Threading.CancellationToken"/> to use.
        /// Note that this cannot actually stop the extraction mechanism, but any attempt to read a new file through
        /// the extraction callbacks will be canceled.  This means that any file that has already started extraction
        /// will finish, and then the extraction process will terminate.
        /// </param>
        public static void Extract(string cabFile, string destDir, IEnumerable<string> filesToInclude = null, IEnumerable<string> filesToSkip = null, CancellationToken cancellationToken = default)
        {
            // Each call gets a fresh instance, so counters and filters start empty.
            var ext = new CabExtractor(cabFile, destDir);
            if (filesToInclude != null)
                ext.AddFilesToInclude(filesToInclude.ToArray());
            if (filesToSkip != null)
                ext.AddFilesToSkip(filesToSkip.ToArray());
            ext.Extract(cancellationToken);
        }

        public static Task ExtractAsync(string cabFile, string destDir, IEnumerable<string> filesToInclude = null, IEnumerable<string> filesToSkip = null, CancellationToken cancellationToken = default)
        {
            // Because the token is also passed to Task.Run, a token already cancelled stops the
            // task before Extract runs.
            return Task.Run(() => { Extract(cabFile, destDir, filesToInclude, filesToSkip, cancellationToken); }, cancellationToken);
        }

        public static bool IsCabinet(string path)
        {
            // The instance is needed only for its callback delegates; the destination directory
            // plays no part in the test.
            return new CabExtractor(path, Path.GetDirectoryName(path)).TestForCabinet(path);
        }

        #endregion Methods

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="CabExtractor"/> class.</summary>
        /// <param name="cabFile">Path to the .CAB file.</param>
        /// <param name="destDir">The destination directory.</param>
        public CabExtractor(string cabFile, string destDir)
        {
            CabFile = cabFile;
            DestDir = destDir;

            // Callers may add to these sets directly or through the chaining Add methods, as long
            // as they do so before Extract.
            FilesToInclude = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            FilesToSkip = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            _allocDlg = AllocImpl;
            _freeDlg = FreeImpl;
            _openDlg = OpenImpl;
            _readDlg = ReadImpl;
            _writeDlg = WriteImpl;
            _closeDlg = CloseImpl;
            _seekDlg = SeekImpl;
            _notifyDlg = NotifyImpl;
        }
        
        #endregion Constructors

        /// <summary>
        /// The delegates are held in fields so they stay reachable for as long as FDI may call them
        /// through the function pointers made from them.
        /// </summary>
        private readonly UnsafeNativeMethods.FdiAllocDelegate _allocDlg;
        private readonly UnsafeNativeMethods.FdiFreeDelegate _freeDlg;
        private readonly UnsafeNativeMethods.FdiOpenDelegate _openDlg;
        private readonly UnsafeNativeMethods.FdiReadDelegate _readDlg;
        private readonly UnsafeNativeMethods.FdiWriteDelegate _writeDlg;
        private readonly UnsafeNativeMethods.FdiCloseDelegate _closeDlg;
        private readonly UnsafeNativeMethods.FdiSeekDelegate _seekDlg;
        private readonly UnsafeNativeMethods.FdiNotifyDelegate _notifyDlg;
        /// <summary>
        /// -1 is the value FDI treats as a failure or abort when a callback returns it.
        /// </summary>
        private static readonly IntPtr Negative1IntPtr = new IntPtr(-1);
        /// <summary>
        /// Extract does not reset these counters, so a reused extractor carries them into its next
        /// run.
        /// </summary>
        private int _filesProcessed;
        private int _totalFilesInCab;

        #region Properties

        public string CabFile { get; }
        public string DestDir { get; }
        public HashSet<string> FilesToInclude { get; }
        public HashSet<string> FilesToSkip { get; }

        #endregion Properties

        #region Events

        /// <summary>Occurs when the status of the extraction has been updated.</summary>
        public event EventHandler<CabExtractStatusEventArgs> StatusUpdated;

        #endregion Events

        /// <summary>
        /// Returns this for chaining; the set ignores duplicates.
        /// </summary>
        public CabExtractor AddFilesToInclude(params string[] files)
        {
            foreach (string file in files)
                FilesToInclude.Add(file);
            return this;
        }

        public CabExtractor AddFilesToSkip(params string[] files)
        {
            foreach (string file in files)
                FilesToSkip.Add(file);
            return this;
        }

        /// <summary>Performs the fdi extraction functionality.</summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use to interrupt the extraction.
        /// Note that this cannot actually stop the extraction mechanism, but any attempt to read a new file through
        /// the extraction callbacks will be canceled.  This means that any file that has already started extraction
        /// will finish, and then the extraction process will terminate.</param>
        /// <exception cref="CabException">Thrown if the extraction fails catastrophically.</exception>
        public void Extract(CancellationToken cancellationToken = default)
        {
            // ERF receives FDI's error details and is passed to any CabException thrown below.
            var frf = new UnsafeNativeMethods.ERF();

            // The context must outlive FDICopy. Its handle is given as the user pointer, comes
            // back in every notification's pv, and becomes invalid once the context is disposed.
            using (var pTerrPerformer = new CabOperationContext<CabExtractor>(this, cancellationToken))
            {
                using (var context = UnsafeNativeMethods.FDICreate(_allocDlg, _freeDlg, _openDlg, _readDlg, _writeDlg, _closeDlg, _seekDlg, -1, frf))
                {
                    if (context.IsInvalid)
                        throw new CabException("FDICreate failed", frf, new Win32Exception());

                    // Checked once before FDICopy, so a token cancelled in advance opens no
                    // cabinet.
                    cancellationToken.ThrowIfCancellationRequested();

                    // FDICopy takes the cabinet name and its directory separately, and the
                    // directory gets a trailing separator. For example, C:\cabs\a.cab gives a.cab
                    // and C:\cabs\, while a bare file name leaves the directory empty.
                    string cabinet = Path.GetFileName(CabFile);
                    string cabinetPath = Path.GetDirectoryName(CabFile);
                    if (cabinetPath.Length > 0 && cabinetPath[cabinetPath.Length - 1] != Path.DirectorySeparatorChar)
                        cabinetPath += Path.DirectorySeparatorChar;

                    if (!UnsafeNativeMethods.FDICopy(context, cabinet, cabinetPath, 0, _notifyDlg, IntPtr.Zero, pTerrPerformer.Handle))
                    {
                        // When a callback aborted because of cancellation, the failure surfaces as
                        // OperationCanceledException instead of CabException.
                        cancellationToken.ThrowIfCancellationRequested();
                        throw new CabException("FDICopy failed", frf, new Win32Exception());
                    }
                }
            }
        }

        /// <summary>Performs the fdi extraction functionality.</summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use to interrupt the extraction.
        /// Note that this cannot actually stop the extraction mechanism, but any attempt to read a new file through
        /// the extraction callbacks will be canceled.  This means that any file that has already started extraction
        /// will finish, and then the extraction process will terminate.</param>
        /// <exception cref="CabException">Thrown if the extraction fails catastrophically.</exception>
        /// <remarks>
        ///   <para>This method just calls <see cref="O:Extract"/> from a <see cref="System.Threading.Tasks.Task"/>.</para>
        /// </remarks>
        public async Task ExtractAsync(CancellationToken cancellationToken = default)
        {
            // As with the static ExtractAsync, the token both guards the start of the task and is
            // checked by the callbacks.
            await Task.Run(() => { Extract(cancellationToken); }, cancellationToken);
        }
    }
}

#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Temp;
using static TALMEVIO.CAB.UnsafeNativeMethods;

#endregion

namespace TALMEVIO.CAB
{
    /// <summary>
    /// Class for creating CAB archives.
    /// </summary>
    public class CabCreator
    {
        #region Fields

        /// <summary>
        /// Native FCI code calls through these delegates. Each must stay referenced by this
        /// instance for as long as an FCI handle created from them is alive.
        /// </summary>
        private readonly FciFilePlacedDelegate _filePlacedDlg;
        // Cabinet API Callback Delegates references. We keep the references here so they will be protected from garbage collection

        private readonly FciAllocDelegate _allocDlg;
        private readonly FciFreeDelegate _freeDlg;
        private readonly FciOpenDelegate _openDlg;
        private readonly FciReadDelegate _readDlg;
        private readonly FciWriteDelegate _writeDlg;
        private readonly FciCloseDelegate _closeDlg;
        private readonly FciSeekDelegate _seekDlg;
        private readonly FciDeleteDelegate _deleteDlg;
        private readonly FciGetTempFileDelegate _tempFileDlg;
        private readonly FciGetNextCabinetDelegate _nextCabDlg;
        private readonly FciStatusDelegate _statusDlg;
        private readonly FciGetOpenInfoDelegate _openInfoDlg;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CabCreator"/> class.
        /// </summary>
        /// <param name="cabFile">Path to CAB file to create.</param>
        /// <param name="sourceDir">Path to create CAB contents from.</param>
        public CabCreator(string cabFile, string sourceDir)
        {
            this.CabFile = cabFile;
            // The full path is needed because the path of each enumerated file is later cut after
            // SourceDir and its separator to form its name inside the cabinet.
            this.SourceDir = Path.GetFullPath(sourceDir);
            // These three sets compare case-insensitively, so two names that differ only in case
            // count as one entry.
            this.FilesToInclude = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            this.FilesToSkip = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            this.ExtraFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // make copies of delegates accessed from unmanaged code to prevent garbage collection during native call duration
            this._allocDlg = new FciAllocDelegate(AllocImpl);
            this._freeDlg = new FciFreeDelegate(FreeImpl);
            this._openDlg = new FciOpenDelegate(OpenImpl);
            this._readDlg = new FciReadDelegate(ReadImpl);
            this._writeDlg = new FciWriteDelegate(WriteImpl);
            this._closeDlg = new FciCloseDelegate(CloseImpl);
            this._seekDlg = new FciSeekDelegate(SeekImpl);
            this._deleteDlg = new FciDeleteDelegate(DeleteImpl);
            this._tempFileDlg = new FciGetTempFileDelegate(GetTempFileImpl);
            this._nextCabDlg = new FciGetNextCabinetDelegate(GetNextCabinetImpl);
            this._statusDlg = new FciStatusDelegate(StatusImpl);
            this._openInfoDlg = new FciGetOpenInfoDelegate(GetOpenInfoImpl);
            this._filePlacedDlg = new FciFilePlacedDelegate(FilePlacedImpl);
        }

        /// <summary>
        /// Occurs when the compression status has changed
        /// </summary>
        public event EventHandler<CabCreateStatusEventArgs> StatusUpdated;

        /// <summary>
        /// Gets the full path to the CAB file to create
        /// </summary>
        public string CabFile { get; }

        /// <summary>
        /// Gets the full path to the source directory to be CABed
        /// </summary>
        public string SourceDir { get; }

        /// <summary>
        /// A set that contains the names of files to be included in the CAB. If initialized to an empty collection, all files in source directory are included.
        /// </summary>
        public HashSet<string> FilesToInclude { get; }

        /// <summary>
        /// A set that contains the names of files to be excluded in the CAB.
        /// </summary>
        public HashSet<string> FilesToSkip { get; }

        /// <summary>
        /// A set that contains the names of files to included outside of the source directory.
        /// </summary>
        public HashSet<string> ExtraFiles { get; }

        /// <summary>
        /// Adds files to be included
        /// </summary>
        /// <param name="files">List of files</param>
        /// <returns>This instance</returns>
        public CabCreator AddFilesToInclude(params string[] files)
        {
            foreach(string file in files)
                this.FilesToInclude.Add(file);
            return this;
        }

        /// <summary>
        /// Adds files to be skipped
        /// </summary>
        /// <param name="files">List of files</param>
        /// <returns>This instance</returns>
        public CabCreator AddFilesToSkip(params string[] files)
        {
            foreach(string file in files)
                this.FilesToSkip.Add(file);
            return this;
        }

        /// <summary>
        /// Adds files to be included from other directories.
        /// </summary>
        /// <param name="files">List of files</param>
        /// <returns>This instance</returns>
        public CabCreator AddExtraFiles(params string[] files)
        {
            foreach(string file in files)
                this.ExtraFiles.Add(file);
            return this;
        }

        /// <summary>
        /// Creates a CAB file from the source folder specified following the constraints of the object properties.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to cancel the compression</param>
        public void Create(CancellationToken cancellationToken = default)
        {

            ERF erf = new ERF();

            // cb is the maximum cabinet size, 0x10000000 bytes or 256 MiB. Output beyond that size
            // goes into follow-on cabinets that GetNextCabinetImpl names by their number.
            CCAB ccab = new CCAB {
                cb = 0x10000000,
                iCab = 1,
                iDisk = 0
            };

            // The callback is invoked once up front, with the same signature FCI uses.
            if(!GetNextCabinetImpl(ccab, 0, IntPtr.Zero))
                throw new Exception("CCAB structure initialization failed.");

            ccab.szDisk = string.Empty;
            ccab.szCab = Path.GetFileName(this.CabFile);
            ccab.szCabPath = Path.GetDirectoryName(Path.GetFullPath(this.CabFile));

            // FCI joins szCabPath and szCab directly, so the path needs a trailing separator. The
            // full path is used so a cabFile with no directory part still yields a directory.
            if(ccab.szCabPath[ccab.szCabPath.Length - 1] != Path.DirectorySeparatorChar)
                ccab.szCabPath += Path.DirectorySeparatorChar.ToString();

            using(CabOperationContext<CabCreator> context = new CabOperationContext<CabCreator>(this, cancellationToken)) {
                FciContextHandle fciHandle = FCICreate(erf, this._filePlacedDlg, this._allocDlg, this._freeDlg, this._openDlg, this._readDlg, this._writeDlg, this._closeDlg, this._seekDlg, this._deleteDlg, this._tempFileDlg, ccab, context.Handle);
                if(fciHandle.IsInvalid) {
                    throw new CabException("FCICreate failed", erf, new Win32Exception());
                }
                // Cancellation is checked only between files. A file already handed to FCIAddFile
                // is compressed to the end.
                cancellationToken.ThrowIfCancellationRequested();

                using(fciHandle) {
                    // The list is materialized so TotalFiles is known before the first event. The
                    // source directory is scanned once, at this point.
                    var filesToCompress = this.GetFilesToCompress().ToList();
                    int filesProcessedCount = 0;

                    foreach(var file in filesToCompress) {
                        cancellationToken.ThrowIfCancellationRequested();

                        var filename = Path.GetFileName(file);
                        // The prefix match is ordinal. Example: SourceDir C:\src and file
                        // C:\src\a\b.txt store the name a\b.txt. Extra files from outside the
                        // directory keep only their file name, so two extras with the same name
                        // collide inside the cabinet.
                        if(file.StartsWith(this.SourceDir)) {
                            // Figure out what the filename will be inside this CAB.
                            // This is different from the real name because we read files from disk
                            // using the full path.
                            filename = file.Remove(0, this.RelativeNameStart());
                        }

                        // Two events fire per file. The first reports FilesProcessed before the
                        // increment, the second after it, so for 3 files the counts run
                        // 0,1,1,2,2,3.
                        this.StatusUpdated?.Invoke(this, new CabCreateStatusEventArgs {
                            CabFile = this.CabFile,
                            SourceDirectory = this.SourceDir,
                            TotalFiles = filesToCompress.Count,
                            FilesProcessed = filesProcessedCount,
                            CurrentFile = filename,
                            CurrentFileStatus = FileCompressStatus.BeginningCompression
                        });

                        if(!FCIAddFile(fciHandle, file, filename, false, this._nextCabDlg, this._statusDlg, this._openInfoDlg, FCICompressionType.MSZIP)) {
                            throw new CabException("FCIAdd failed", erf, new Win32Exception());
                        }

                        this.StatusUpdated?.Invoke(this, new CabCreateStatusEventArgs {
                            CabFile = this.CabFile,
                            SourceDirectory = this.SourceDir,
                            TotalFiles = filesToCompress.Count,
                            FilesProcessed = ++filesProcessedCount,
                            CurrentFile = filename,
                            CurrentFileStatus = FileCompressStatus.CompressionComplete
                        });
                    }

                    // Without a flush the last folder and the cabinet are never written out.
                    // Disposing the handle alone does not produce the file.
                    if(!FCIFlushCabinet(fciHandle, false, this._nextCabDlg, this._statusDlg)) {
                        throw new CabException("FCIFlushCabinet failed", erf, new Win32Exception());
                    }
                }
            }
        }

        /// <summary>
        /// Creates a CAB file from the source folder specified following the constraints of the object properties.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to cancel the compression</param>
        public async Task CreateAsync(CancellationToken cancellationToken = default)
        {
            // Passing the token to Task.Run also stops Create from starting at all if the token is
            // already cancelled.
            await Task.Run(() => this.Create(cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Returns a list files to be compressed following the constraints of the object.
        /// </summary>
        /// <returns>A list files to be compressed</returns>
        private IEnumerable<string> GetFilesToCompress()
        {
            var dirFiles = Directory.EnumerateFiles(this.SourceDir, "*", SearchOption.AllDirectories);

            foreach(var file in dirFiles) {
                bool include = true;

                // Entries are matched both as a path relative to SourceDir and as a full path, so
                // callers may list files either way.
                string fileIndex = file.Remove(0, this.RelativeNameStart());
                if(this.FilesToInclude.Count > 0 && !this.FilesToInclude.Contains(fileIndex) && !this.FilesToInclude.Contains(file)) {
                    include = false;
                }

                // Skip overrides include. A file in both sets is left out.
                if(this.FilesToSkip.Contains(fileIndex) || this.FilesToSkip.Contains(file)) {
                    include = false;
                }

                if(include) {
                    yield return file;
                }
            }

            // Extra files bypass the include and skip filters and are added as they are.
            // Duplicates are removed only by the case-insensitive set.
            foreach(var file in this.ExtraFiles) {
                yield return Path.GetFullPath(file);
            }
        }

        private int RelativeNameStart()
        {
            return this.SourceDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? this.SourceDir.Length : this.SourceDir.Length + 1;
        }

        #region Cabinet API Callback Methods

#pragma warning disable SA1201
        private static int FilePlacedImpl(CCAB ccab, string pszFile, int cbFile, bool fContinuation, IntPtr pv)
        {
            // Returning 0 tells FCI the placement was accepted. No state is tracked.
            return 0;
        }

        private static IntPtr AllocImpl(int cb)
        {
            try {
                return Marshal.AllocHGlobal(cb);
            } catch(Exception) {
                // FCI expects null on allocation failure, not a managed exception crossing into
                // native code.
                return IntPtr.Zero;
            }
        }

        private static void FreeImpl(IntPtr pv)
        {
            Marshal.FreeHGlobal(pv);
        }

        private static IntPtr OpenImpl(string pszFile, FnctlOpFlags oFlag, PermissionMode pMode, ref int err, IntPtr pv)
        {
            IntPtr hFile = CabFileStream.Open(pszFile, oFlag, pMode, ref err, pv);
            return hFile;
        }

        private static uint ReadImpl(IntPtr hf, byte[] memory, int cb, ref int err, IntPtr pv)
        {
            return CabFileStream.Read(hf, memory, cb, ref err, pv);
        }

        private static uint WriteImpl(IntPtr hf, byte[] memory, int cb, ref int err, IntPtr pv)
        {
            return CabFileStream.Write(hf, memory, cb, ref err, pv);
        }

        private static int CloseImpl(IntPtr hf, ref int err, IntPtr pv)
        {
            return CabFileStream.Close(hf, ref err, pv);
        }

        private static int SeekImpl(IntPtr hf, int dist, int seekType, ref int err, IntPtr pv)
        {
            return CabFileStream.Seek(hf, dist, seekType, ref err, pv);
        }

        private static int DeleteImpl(string file, ref int err, IntPtr pv)
        {
            // FCI treats -1 as failure and reads err for the cause, so exceptions are turned into
            // that pair rather than thrown.
            int retVal = 0;

            try {
                if(Directory.Exists(file)) {
                    Directory.Delete(file, true);
                } else {
                    File.Delete(file);
                }
            } catch(Exception e) {
                retVal = -1;
                err = e.HResult;
            }

            return retVal;
        }

        private static bool GetTempFileImpl(StringBuilder tempName, int cbTempName, IntPtr pv)
        {
            tempName.Clear();
            try {
                string tempFile = null;
                // Exit loop when we have a file name that does not match an existing file or directory
                while(tempFile == null || File.Exists(tempFile) || Directory.Exists(tempFile)) {
                    tempFile = TempFile.GetTempFileName();
                }
                // The name must fit cbTempName, including its terminating null, hence the strict
                // less-than.
                if(tempFile.Length < cbTempName) {
                    tempName.Append(tempFile);
                    return true;
                } else {
                    return false;
                }
            } catch(Exception) {
                return false;
            }
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        private static bool GetNextCabinetImpl(CCAB ccab, uint cbPrevCab, IntPtr pv)
        {
            // FCI raises iCab for each follow-on cabinet and writes it under szCab, so a.cab is
            // followed by a2.cab, a3.cab and so on instead of overwriting a.cab.
            if(pv != IntPtr.Zero && CabOperationContext<CabCreator>.TryGetFromHandle(pv, out CabOperationContext<CabCreator> context))
                ccab.szCab = Path.GetFileNameWithoutExtension(context.Performer.CabFile) + ccab.iCab + Path.GetExtension(context.Performer.CabFile);
            return true;
        }
#pragma warning restore SA1201

        private static int StatusImpl(FCIStatusType typeStatus, uint cb1, uint cb2, IntPtr pv)
        {
            if(typeStatus == FCIStatusType.Cabinet) {
                // For the Cabinet status FCI takes the returned value as the cabinet size. Echoing
                // cb2 accepts FCI's own estimate.
                return (int)cb2;
            } else {
                return 0;
            }
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        private static IntPtr GetOpenInfoImpl(string pszName, ref ushort pdate, ref ushort ptime, ref ushort pattribs, ref int err, IntPtr pv)
        {
            // -1 is the failure handle FCI expects. It is returned along with err when the file is
            // missing or cannot be opened.
            IntPtr hFile = new IntPtr(-1);
            try {
                FileInfo fileInfo = new FileInfo(pszName);
                if(!fileInfo.Exists) {
                    err = 2; //File not found
                } else {
                    pdate = ToDosDate(fileInfo.LastWriteTime);
                    ptime = ToDosTime(fileInfo.LastWriteTime);
                    // Attributes are always stored as 0, so source file attributes are not kept in
                    // the cabinet.
                    pattribs = 0;
                    hFile = CabFileStream.Open(pszName, FnctlOpFlags.ReadOnly, PermissionMode.Read);
                }
            } catch(Exception e) {
                err = e.HResult;
                return hFile;
            }

            return hFile;
        }

        private static ushort ToDosDate(DateTime dateTime)
        {
            UInt16 date = 0; //[ ] YYYYYYYMMMMDDDDD
            uint day = (uint)dateTime.Day;
            uint month = (uint)dateTime.Month;
            // DOS dates hold years 1980 to 2107 in 7 bits. A file time before 1980 wraps, because
            // the subtraction goes negative before the cast to uint.
            uint year = (uint)(dateTime.Year - 1980); //Base is 1980
            // For example, 2024-03-15 gives 15 | 3<<5 | 44<<9 = 0x5875.
            date |= (ushort)(day | (month << 5) | (year << 9));
            return date;
        }

        private static ushort ToDosTime(DateTime dateTime)
        {
            UInt16 time = 0; //[ ] HHHHHMMMMMMSSSSS
            uint hour = (uint)dateTime.Hour;
            uint minute = (uint)dateTime.Minute;
            uint seconds = (uint)dateTime.Second;
            // For example, 13:45:31 gives 15 | 45<<5 | 13<<11 = 0x6DAF. The odd second is lost.
            time |= (ushort)((seconds / 2) | (minute << 5) | (hour << 11)); //Seconds are stored with 2-second resolution
            return time;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a new CAB file from the contents of a source directory
        /// </summary>
        /// <param name="cabFile">The path to the CAB file to create</param>
        /// <param name="sourceDir">The path to the directory to compress</param>
        /// <param name="filesToInclude">An enumerable of file list to compress. If null or empty, all files in source directory are included.</param>
        /// <param name="filesToSkip">An enumerable of file names to skip</param>
        /// <param name="extraFiles">An enumerable of file names to include outside of the source directory</param>
        /// <param name="cancellationToken">A cancellation token to cancel the compression process</param>
        public static void Create(
            string cabFile,
            string sourceDir,
            IEnumerable<string> filesToInclude = null,
            IEnumerable<string> filesToSkip = null,
            IEnumerable<string> extraFiles = null,
            CancellationToken cancellationToken = default
        )
        {
            CabCreator creator = new CabCreator(cabFile, sourceDir);

            if(filesToInclude != null)
                creator.AddFilesToInclude(filesToInclude.ToArray());
            if(filesToSkip != null)
                creator.AddFilesToSkip(filesToSkip.ToArray());
            if(extraFiles != null)
                creator.AddExtraFiles(extraFiles.ToArray());

            creator.Create(cancellationToken);
        }

        /// <summary>
        /// Creates a new CAB file using the contents of an existing CAB file
        /// </summary>
        /// <param name="cabFile">The path to the CAB file to create</param>
        /// <param name="originalCabFile">The path to the CAB file file to extract the file list from</param>
        /// <param name="filesToInclude">An enumerable of file list to compress. If null or empty, all files in source directory are included.</param>
        /// <param name="filesToSkip">An enumerable of file names to skip</param>
        /// <param name="extraFiles">An enumerable of file names to include outside of the source directory</param>
        /// <param name="tempDir">A path to a temporary folder where CAB contents should temporarily be extracted to. If null, a temporary directory will be created</param>
        /// <param name="cancellationToken">A cancellation token to cancel the compression and extraction process</param>
        public static void CreateFromExisting(
            string cabFile,
            string originalCabFile,
            IEnumerable<string> filesToInclude = null,
            IEnumerable<string> filesToSkip = null,
            IEnumerable<string> extraFiles = null,
            string tempDir = null,
            CancellationToken cancellationToken = default
        )
        {
            var deleteExtractDir = false;
            if(tempDir == null) {
                tempDir = TempFile.GetTempFileName();
                Directory.CreateDirectory(tempDir);
                deleteExtractDir = true;
            }

            try {
                // Include and skip filtering happens during extraction, which is why Create below
                // gets null for both lists.
                CabExtractor.Extract(originalCabFile, tempDir, filesToInclude, filesToSkip, cancellationToken);
                Create(cabFile, tempDir, null, null, extraFiles, cancellationToken);
            } finally {
                // Only a directory this method created is deleted. A caller-supplied tempDir and
                // its extracted contents are left in place.
                if(deleteExtractDir && Directory.Exists(tempDir)) {
                    try {
                        Directory.Delete(tempDir, true);
                    } catch(Exception) { }
                }
            }

        }

        /// <summary>
        /// Creates a new CAB file from the contents of a source directory
        /// </summary>
        /// <param name="cabFile">The path to the CAB file to create</param>
        /// <param name="sourceDir">The path to the directory to compress</param>
        /// <param name="filesToInclude">An enumerable of file list to compress. If null or empty, all files in source directory are included.</param>
        /// <param name="filesToSkip">An enumerable of file names to skip</param>
        /// <param name="extraFiles">An enumerable of file names to include outside of the source directory</param>
        /// <param name="cancellationToken">A cancellation token to cancel the compression process</param>
        public static async Task CreateAsync(
            string cabFile,
            string sourceDir,
            IEnumerable<string> filesToInclude = null,
            IEnumerable<string> filesToSkip = null,
            IEnumerable<string> extraFiles = null,
            CancellationToken cancellationToken = default
        )
        {
            await Task.Run(() => Create(cabFile, sourceDir, filesToInclude, filesToSkip, extraFiles, cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Creates a new CAB file using the contents of an existing CAB file
        /// </summary>
        /// <param name="cabFile">The path to the CAB file to create</param>
        /// <param name="originalCabFile">The path to the CAB file file to extract the file list from</param>
        /// <param name="filesToInclude">An enumerable of file list to compress. If null or empty, all files in source directory are included.</param>
        /// <param name="filesToSkip">An enumerable of file names to skip</param>
        /// <param name="extraFiles">An enumerable of file names to include outside of the source directory</param>
        /// <param name="tempDir">A path to a temporary folder where CAB contents should temporarily be extracted to. If null, a temporary directory will be created</param>
        /// <param name="cancellationToken">A cancellation token to cancel the compression and extraction process</param>
        public static async Task CreateFromExistingAsync(
            string cabFile,
            string originalCabFile,
            IEnumerable<string> filesToInclude = null,
            IEnumerable<string> filesToSkip = null,
            IEnumerable<string> extraFiles = null,
            string tempDir = null,
            CancellationToken cancellationToken = default
        )
        {
            await Task.Run(() => CreateFromExisting(cabFile, originalCabFile, filesToInclude, filesToSkip, extraFiles, tempDir, cancellationToken), cancellationToken);
        }

        #endregion
    }
}

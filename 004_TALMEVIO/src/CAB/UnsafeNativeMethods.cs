using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace TALMEVIO.CAB
{
    /// <summary>
    /// <para>Cabinet library P/Invokes follow:</para>
    /// <para>FDICreate</para>
    /// <para>FDICopy</para>
    /// <para>FDIIsCabinet</para>
    /// <para>FDIDestroy</para>
    /// <para>FCICreate</para>
    /// <para>FCIFlushCabinet</para>
    /// <para>FCIDestroy</para>
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Bit values mirror the C runtime open flags that cabinet.dll passes to the open
        /// callbacks, so they must not be renumbered.
        /// </summary>
        [Flags]
        internal enum FnctlOpFlags : uint
        {
            /// <summary>
            /// ReadOnly is zero, so HasFlag(ReadOnly) is true for every value and cannot be used to
            /// test for it.
            /// </summary>
            ReadOnly = 0, /* Opens for reading only.    */
            WriteOnly = 0x1, /* Opens for writing only.    */
            ReadWrite = 0x2, /* Opens for reading and writing.      */
            Append = 0x8, /* Writes at end-of-file.    */
            CreateAndOpen = 0x100, /* Create and open file.      */
            TruncateAndOpen = 0x200, /* Open and truncate file to 0 length.  */
            OpenIfNotExisting = 0x400, /* Open only if the file does not exist.  */
        }

        /// <summary>
        /// Values mirror the C runtime permission bits passed as pmode to the open callbacks.
        /// </summary>
        [Flags]
        internal enum PermissionMode : uint
        {
            // _S_IREAD and _S_IWRITE need to be used together for the file to be read and written
            Read = 0x100,
            Write = 0x80,
            Exec = 0x40 // Documented by Microsoft but ignored by the CAB library.
        }

        /// <summary>
        /// Field order and sizes must match the native error record, since the DLL writes into it
        /// through a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal sealed class ERF // Error Status
        {
            internal int erfOper;  // operation error code
            internal int erfType;  // optional error value filled DLL sets to 0 before calling
            internal int fError;   // TRUE=error occured
        }

        /// <summary>
        /// Passed by pointer to the notify callback; field order must match the native notification
        /// layout, and which string fields are filled depends on the notification type in cb.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal sealed class FDINotification   // [fdi]  used for FDI callback notification
        {
            internal int cb;
            internal string psz1;
            // cb==fdint.PARTIAL_FILE : name of continuation file
            // cb==fdint.COPY_FILE : name of file being copied
            // cb==fdint.NEXT_CABINET : cabinet file containing continuation (only if fdint.PARTIAL_FILE)

            internal string psz2;
            // cb==fdint.NEXT_CABINET : disk name
            // cb==fdint.PARTIAL_FILE : name of cabinet where file starts
            // cb==fdint.COPY_FILE : new cabinet name (only if fdint.COPY_FILE)

            internal string psz3;
            // cb==fdint.NEXT_CABINET : cabinet path name
            // cb==fdint.COPY_FILE : new cabinet path name (only if fdint.COPY_FILE)

            internal nint pv; // value supplied by client    
            /// <summary>
            /// Only meaningful on a close-file-info notification; other notifications leave it
            /// unspecified.
            /// </summary>
            internal nint hf; // open file handle (cb==fdint.CLOSE_FILE_INFO)
            internal ushort date; // datestamp from cabinet file
            internal ushort time; // timestamp from cabinet file        
            internal ushort attribs; // attributes
            internal ushort setID; // CAB set ID        
            internal ushort iCabinet; // cabinet number in set from 0 (cabinet number -1)
            internal ushort iFolder; // folder number in cabinet from 0
            /// <summary>
            /// Read only when the callback is reporting an error.
            /// </summary>
            internal CabErrorType fdie; // FDI error code (if error return)
        }

        /// <summary>
        /// Marshalled by pointer to FCICreate and back through the next-cabinet and file-placed
        /// callbacks, so field order and the fixed 256-char strings must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal sealed class CCAB
        {
            internal uint cb;                   // size of folder reserved ares stored in cabinet
            internal uint cbFolderThresh;       // thresold for forcing a new Folder

            internal uint cbReservedCFHeader;   // space to reserve in CFHEADER
            internal uint cbReservedCFFolder;   // space to reserve in CFFOLDER
            internal uint cbReservedCFData;     // space to reserve in CFDATA
            internal int iCab;                  // ignored on add
            internal int iDisk;                 // ignored on add ? spanning cabinets whithin a set used to associate cabinet info with cabinets (may be an old designer thing)
            internal int fFailOnIncompressible; // terminates on error only if.
            internal ushort setID;              // Used to ensure cabinet chaining was correct

            /// <summary>
            /// Fixed at 256 chars to match CB_MAX_DISK_NAME; longer values are cut off by the
            /// marshaller.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string szDisk;            // volume ID for removeable disks.

            /// <summary>
            /// Fixed at 256 chars to match CB_MAX_CABINET_NAME.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string szCab;           // cabinet file name template.

            /// <summary>
            /// Fixed at 256 chars to match CB_MAX_CAB_PATH.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string szCabPath;       // cabinet path (currrent drive and dir if not specified).
        }

        /// <summary>
        /// Filled in by FDIIsCabinet through a pointer; field order must match the native
        /// structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal sealed class CabinetInfo // [fdi] all we really need to know about the cabinets
        {
            internal int cbCabinet;  // total length of cabinet file
            internal ushort cFolders; // count of folders in cabinet
            internal ushort cFiles;  // count of files in cabinet
            internal ushort setID;   // Cabinet set ID
            internal ushort iCabinet; // Cabinet number in set (0 based)
            /// <summary>
            /// The three flags marshal as 4-byte Win32 BOOL by default, which keeps the native
            /// layout.
            /// </summary>
            internal bool fReserve;  // TRUE => RESERVE present in cabinet
            internal bool hasprev;   // TRUE => Cabinet is chained prev
            internal bool hasnext;   // TRUE => Cabinet is chained next
        }

        /// <summary>
        /// These sizes must stay equal to the SizeConst values used on the CCAB string fields.
        /// </summary>
        internal const int CB_MAX_DISK_NAME = 256;
        internal const int CB_MAX_CABINET_NAME = 256;
        internal const int CB_MAX_CAB_PATH = 256;

        /// <summary>
        /// The C runtime seek origins (SEEK_SET, SEEK_CUR, SEEK_END) passed to the seek callbacks.
        /// </summary>
        internal const int SeekSet = 0;
        internal const int SeekCur = 1;
        internal const int SeekEnd = 2;

        /// <summary>
        /// Passed as the int cpuType argument of FDICreate.
        /// </summary>
        internal enum FDICpuType : int // [FDI.h] cpuUNKNOWN = -1, cpu80286 = 0, cpu80386 = 1
        {
            Unknown = -1,
            i286 = 0,
            i386 = 1
        }

        /// <summary>
        /// The notify callback switches on these values, so they must keep the native numbering.
        /// </summary>
        internal enum FDINotificationType : int
        {
            CabinetInfo = 0,  // General information about cabinet
            PartialFile = 1,  // First file in cabinet is continuation
            CopyFile = 2,     // File to be copied
            CloseFileInfo = 3, // close the file, set relevant info            
            NextCabinet = 4,  // File continued to next cabinet. */
            Enumerate = 5     // Client should adjust progress gauage. */
        }

        /// <summary>
        /// Values mirror the native error codes carried in FDINotification.fdie and ERF.
        /// </summary>
        internal enum CabErrorType : int
        {
            None = 0,
            CabinetNotFound = 1,
            NotACabinet = 2,
            UnknownCabinetVersion = 3,
            CorruptCabinet = 4,
            AllocFail = 5,
            BadCompressionType = 6,
            DecompressionFailure = 7,
            TargetWriteFailure = 8,
            ReserveMismatch = 9,
            WrongCabinet = 10,          // FciGetNextCabinet returned a non-continuation cabinet
            UserAbort = 11,             // FDI client returned failure on FDINOTIFY       
            UnexpectedEndOfFile = 12
        }

        /// <summary>
        /// Low nibble selects the method; higher bits hold the LZX window or Quantum level and
        /// memory, so a full value is built by OR-ing a method with its parameter bits.
        /// </summary>
        internal enum FCICompressionType : ushort
        {
            MaskType = 0x000F,
            None = 0x0000,              // No compression
            MSZIP = 0x0001,             // MSZIP 
            Quantum = 0x0002,           // Quantum
            LZX = 0x0003,               // LZX
            Bad = 0x000F,
            MaskLzxMemory = 0x1f00,
            /// <summary>
            /// Example: 0x0F00 shifted right by 8 gives 15, the lowest LZX memory level; 0x1500
            /// gives 21, the highest.
            /// </summary>
            LzxWindowLow = 0x0F00,      // Shift 8 LZX bits to get LZX memory level
            LzxWindowHigh = 0x1500,     // Used where memory level = 2^(n+15)
            LzxWindowBit0 = 0x0100,
            LzxWindowBit1 = 0x0200,     // Shift 16 LZX bits for window size
            LzxWindowBit2 = 0x0400,
            LzxWindowBit3 = 0x0800,
            LzxWindowBit4 = 0x1000,
            MaskQuantumLevel = 0x00F0,
            /// <summary>
            /// Example: 0x0010 shifted right by 4 gives level 1 and 0x0070 gives level 7.
            /// </summary>
            QuantumLevelLow = 0x0010,   // Shift 4 Quantum bits to get Quantum level
            QuantumLevelHigh = 0x0070,  // Used where Quantum level = 10+(Level-1)*5
            QuantumLevelBit0 = 0x0010,
            QuantumLevelBit1 = 0x0020,  // Shift 0x10 for Quantum level   
            QuantumLevelBit2 = 0x0040,
            MaskQuantumMemory = 0x1F00,
            /// <summary>
            /// Example: 0x0A00 shifted right by 8 gives 10 and 0x1500 gives 21.
            /// </summary>
            QuantumMemoryLow = 0x0A00,  // Shift 8 Quantum bits to get
            QuantumMemoryHigh = 0x1500, // Used where Quantum memory = 1024K * (Memory-9)

            QuantumMemoryBit0 = 0x0100,
            QuantumMemoryBit1 = 0x0200, // Shift 0x10 for Quantum memory bits
            QuantumMemoryBit2 = 0x0400,
            QuantumMemoryBit3 = 0x0800,
            QuantumMemoryBit4 = 0x1000,

            /// <summary>
            /// Top three bits; keep them clear when building a compression value.
            /// </summary>
            Reserved = 0xE000
        }

        /// <summary>
        /// Tells the status callback which operation cb1 and cb2 describe.
        /// </summary>
        internal enum FCIStatusType : uint
        {
            File = 0,     // Compressing/copying file to CAB file
            Folder = 1,    // Compressing folder data to CAB file
            Cabinet = 2     // Writing out CAB file
        }


        /// <summary>
        /// Owns an FDI context so FDIDestroy runs once, when the handle is disposed or finalized;
        /// zero and -1 count as invalid and are never released.
        /// </summary>
        internal sealed class FdiContextHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// Private because only the marshaller creates instances, as the return value of
            /// FDICreate.
            /// </summary>
            private FdiContextHandle()
                : base(true) { }

            protected override bool ReleaseHandle()
            {
                return FDIDestroy(handle);
            }
        }

        /// <summary>
        /// Owns an FCI context so FCIDestroy runs once, when the handle is disposed or finalized.
        /// </summary>
        internal sealed class FciContextHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// Private because only the marshaller creates instances, as the return value of
            /// FCICreate.
            /// </summary>
            private FciContextHandle()
                : base(true) {}

            protected override bool ReleaseHandle()
            {
                return FCIDestroy(handle);
            }
        }

        // <summary>
        // Cabinet file creation.
        // </summary>
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern FciContextHandle FCICreate([MarshalAs(UnmanagedType.LPStruct)] ERF perf,
                                                        FciFilePlacedDelegate pfnfcifp,
                                                        FciAllocDelegate pfna,
                                                        FciFreeDelegate pfnf,
                                                        FciOpenDelegate pfnopen,
                                                        FciReadDelegate pfnread,
                                                        FciWriteDelegate pfnwrite,
                                                        FciCloseDelegate pfnclose,
                                                        FciSeekDelegate pfnseek,
                                                        FciDeleteDelegate pfndelete,
                                                        FciGetTempFileDelegate pfnfcigtf,
                                                        [MarshalAs(UnmanagedType.LPStruct)] CCAB ccab,
                                                        nint pv);

        // FCIFlushCabinet (HFCI hfci, BOOL fGetNextCab, PFNFCIGETNEXTCABINET pfnfcignc, PFNFCISTATUS pfnfcis)
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FCIFlushCabinet(FciContextHandle hfci, bool fGetNextCab,
                                                  FciGetNextCabinetDelegate pfnfcignc, FciStatusDelegate pfnfcis);

        // FCIAddFile (HFCI hfci, char *pszSourceFile, char *pszFileName, BOOL fExecute, PFNFCIGETNEXTCABINET pfnfcignc, PFNFCISTATUS pfnfcis, PFNFCIGETOPENINFO pfnfcigoi, TCOMP typeCompress)
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FCIAddFile(FciContextHandle hfci,
                                             string pszSourceFile,
                                             string pszFileName,
                                             bool fExecute,
                                             FciGetNextCabinetDelegate pfnfcignc,
                                             FciStatusDelegate pfnfcis,
                                             FciGetOpenInfoDelegate pfnfcigoi,
                                             FCICompressionType typeCompress);

        // FCIDestroy (HFCI hfci)
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FCIDestroy(nint handle);

        /// <summary>
        /// The callback delegate that is used to allocate a collection of common files to be added to the cabinet
        /// </summary>
        /// <param name="pszFile">Full path file name of file that was just placed in the cabinet file.</param>
        /// <param name="pccab">Cabinet file structure including cabinet name and folder thresholds.</param>
        /// <param name="cbFile">Size of the file that was just placed in the cabinet file</param>
        /// <param name="fContinuation">True if file is from a previous cabinet</param>
        /// <param name="pv">Optional user defined context for callback method</param>
        /// <returns>Returns 0 if the operation succeeds; otherwise, generates a compression error</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int FciFilePlacedDelegate([In][MarshalAs(UnmanagedType.LPStruct)] CCAB pccab,
                                                  string pszFile,
                                                  int cbFile,
                                                  bool fContinuation,
                                                  nint pv);

        /// <summary>
        /// The callback delegate that is used to allocate memory to the cabinet
        /// </summary>
        /// <param name="cb">Size of the memory block to allocate in bytes.</param>
        /// <returns>Returns a pointer to the allocated block of memory; otherwise it returns zero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FciAllocDelegate(int cb);

        /// <summary>
        /// The callback delegate that is used to close cabinet files
        /// </summary>
        /// <param name="hf">Handle to the file to close.</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns 0 if the operation succeeds; otherwise it returns -1.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate int FciCloseDelegate(nint hf, ref int err, nint pv);

        /// <summary>
        /// The callback delegate that is used to delete a file
        /// </summary>
        /// <param name="pszFile">Full path file name of file to delete.</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns 0 if the operation succeeds; otherwise generates an FCIFILEOPEN, FCIFILECLOSE, or SUCCESS compression error</returns> 
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int FciDeleteDelegate(string pszFile, ref int err, nint pv); /* pfnfcidelete */

        /// <summary>
        /// The callback delegate that is used to release memory allocated by the alloc callback
        /// </summary>
        /// <param name="pv">Pointer to the memory block to free.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void FciFreeDelegate(nint pv);

        /// <summary>
        /// The callback delegate that is used when getting the next cabinet
        /// </summary>
        /// <param name="pccab">Cabinet file structure including cabinet name and folder thresholds</param>
        /// <param name="cbPrevCab">Size of the previous cabinet in bytes.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns TRUE if the operation succeeds, else FALSE if it fails.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate bool FciGetNextCabinetDelegate([In][Out][MarshalAs(UnmanagedType.LPStruct)] CCAB pccab,
                                                       uint cbPrevCab,
                                                       nint pv);

        /// <summary>
        /// The callback delegate that is used when getting info of a file opened using the CAB library
        /// </summary>
        /// <param name="pszName">Name of file. This is useful if you are using different file open/read/close routines that have different names for each opened instance of the file.</param>
        /// <param name="pdate">The file date stamp that will be written to the cabinet. It is encoded according to Microsoft Specifications.</param>
        /// <param name="ptime">The file time stamp that will be written to the cabinet. It encoded according to Microsoft Specifications.</param>
        /// <param name="pattribs">(pfnfcigoi only) Pointer to the file attributes. These attributes will be cleared when the file is decompressed using the Microsoft Cabinet Library.</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>pfnfcigoi: Returns a non-negative integer associated with the opened file in the cabinet which will be passed to the file read, write, seek, and close routines. Returns -1 for error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FciGetOpenInfoDelegate(string pszName, ref ushort pdate, ref ushort ptime, ref ushort pattribs, ref int err, nint pv);
        
        /// <summary>
        /// Gets the name of the temporary file that can be created while a cabinet file is being created.
        /// </summary>
        /// <param name="pszTempName">Buffer to receive temp file name.</param>
        /// <param name="cbTempName">Count of bytes allocated for receive temp file name.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns TRUE if the operation succeeds; otherwise it returns FALSE if it fails.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate bool FciGetTempFileDelegate([Out][MarshalAs(UnmanagedType.LPStr)] StringBuilder pszTempName, int cbTempName, nint pv);

        /// <summary>
        /// The callback delegate that is used to open a file
        /// </summary>
        /// <param name="pszFile">Name of file to open</param>
        /// <param name="oflag">Mode for file opening. FNTCL.H flags are suggested.</param>
        /// <param name="pmode">A mask for the permissions to be used. Only read/write modes are supported in the original Microsoft cabinet library</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns a non-negative integer associated with the opened file which will be passed to the file read, write, seek, and close routines; otherwise returns -1 to indicate failure.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FciOpenDelegate(string pszFile, FnctlOpFlags oflag, PermissionMode pmode, ref int err, nint pv);

        /// <summary>
        /// The callback delegate that is used to read a chunk of bytes from a file the cabinet is making
        /// </summary>
        /// <param name="hf">Handle to the file to read from.</param>
        /// <param name="memory">Pointer to a buffer to to receive data peturned by the function.</param>
        /// <param name="cb">Number of bytes to read from the file.</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns the number of bytes actually read, which may be less than cb if the end of file before was reached; otherwise it returns 0xFFFFFFFF to indicate failure.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate UInt32 FciReadDelegate(nint hf, [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2)] byte[] memory, int cb, ref int err, nint pv);

        /// <summary>
        /// The callback delegate that is used to seek through the different files in the cabinet
        /// </summary>
        /// <param name="hf">Handle to the file.</param>
        /// <param name="dist">The distance the seek should move the file's current position.</param>
        /// <param name="seekType">The type of seek. Either 0, 1, or 2 indicating "seek from start of the file", "from current file position", and "from the end of the file".</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns the new file position; otherwise it returns -1 to indicate an error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate int FciSeekDelegate(nint hf, int dist, int seekType, ref int err, nint pv);

        /// <summary>
        /// The callback delegate that frequently gets called to report progress of the cabinet compression
        /// </summary>
        /// <param name="typeStatus">The status type that is being reported.</param>
        /// <param name="cb1">Two values (cb1 and cb2) relevant to the status type being reported.</param>
        /// <param name="cb2">Two values (cb1 and cb2) relevant to the status type being reported.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns non-negative for the operation to continue. Returns -1 for the cabinet library to abort with the error set to FCIUSERABORT.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int FciStatusDelegate(FCIStatusType typeStatus, uint cb1, uint cb2, nint pv);

        /// <summary>
        /// The callback delegate that is used to write a chunk of bytes to a file the cabinet is making
        /// </summary>
        /// <param name="hf">Handle to the file to write to.</param>
        /// <param name="memory">Pointer to a buffer to to receive data peturned by the function.</param>
        /// <param name="cb">Number of bytes to write.</param>
        /// <param name="err">Returned error code if an error occurs during the operation. Zero indicates no error.</param>
        /// <param name="pv">Optional user defined context for callback method.</param>
        /// <returns>Returns the number of bytes actually written; otherwise it returns 0xFFFFFFFF to indicate failure and generates a WRITE compression error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate UInt32 FciWriteDelegate(nint hf, [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2)] byte[] memory, int cb, ref int err, nint pv);

        /// <summary>
        /// The callback delegate that is used to allocate memory of the specified size.
        /// </summary>
        /// <param name="cb">Number of bytes to allocate.</param>
        /// <returns>Returns a memory address for the requested allocation; otherwise, it returns zero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FdiAllocDelegate(int cb);

        /// <summary>
        /// The callback delegate that is used to close the specified file as passed in by the pfnopen() or fdintCOPY_FILE callbacks.
        /// </summary>
        /// <param name="hf">Handle of the file to close.</param>
        /// <returns>Returns 0 to indicate success; otherwise it returns non-0 to indicate failure to close the file with the error type set to FDIERROR_USER_ABORT.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int FdiCloseDelegate(nint hf);

        /// <summary>
        /// The callback delegate that is used to release to memory created by calls to pfnalloc () 
        /// </summary>
        /// <param name="pv">Pointer to the memory block that was allocated to free.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void FdiFreeDelegate(nint pv);

        /// <summary>
        /// The callback delegate that is used for general notification
        /// </summary>
        /// <param name="type">Notification type. See FDINOTIFICATIONTYPE constants.</param>
        /// <param name="notification">Notification structure containing extended fields for specific notification types.</param>
        /// <returns>return an implementation specific value and conditions apply.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FdiNotifyDelegate (FDINotificationType type, [In][MarshalAs(UnmanagedType.LPStruct)] FDINotification notification);


        /// <summary>
        /// The callback delegate that is used to open files
        /// </summary>
        /// <param name="pszFile">Full path file name of file to open.</param>
        /// <param name="oFlag">Open flags.</param>
        /// <param name="pMode">Permission flags. This value is always 0 as there is only one valid value (Read).</param>
        /// <returns>Returns a non-negative integer. Returns -1 for failure and generates an FNOPEN error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate nint FdiOpenDelegate (string pszFile, FnctlOpFlags oFlag, PermissionMode pMode);


        /// <summary>
        /// The callback delegate that is used to read from files
        /// </summary>
        /// <param name="hf">Handle to the file to read from.</param>
        /// <param name="buffer">Pointer to a buffer to to receive data peturned by the function.</param>
        /// <param name="count">Number of bytes to read from the file.</param>
        /// <returns>Returns the actual number of bytes read. On error, it can return -1 if it fails to read at least 1 byte; otherwise it returns 0xFFFFFFFF.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate uint FdiReadDelegate(nint hf, [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2)] byte[] buffer, int count);


        /// <summary>
        /// The callback delegate that is used to seek through the different files in the cabinet.
        /// </summary>
        /// <param name="hf">Handle to the file.</param>
        /// <param name="dist">The distance the seek should move the file's current position.</param>
        /// <param name="seekType">The type of seek. Either 0, 1, or 2 indicating "seek from start of the file", "from current file position" and from the end of the file respectively.</param>
        /// <returns>Returns the new file position. On Win32 systems, if an error occurs, the return value is -1. For other platforms that can not return -1, they should otherwise return a 'negative' value. In all failure cases generates an FNSEEK error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate  int FdiSeekDelegate(nint hf, int dist, int seekType);

        /// <summary>
        /// The callback delegate that is used to write to files.
        /// </summary>
        /// <param name="hf">Handle to the file to write to.</param>
        /// <param name="buffer">Pointer to the buffer to be written to the file.</param>
        /// <param name="count">Number of bytes to write.</param>
        /// <returns>Returns the number of bytes written; otherwise 0xFFFFFFFF. However it returns -1 on error or disk full. Failure generates an FNWRITE error.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal unsafe delegate uint FdiWriteDelegate(nint hf,[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2)] byte[] buffer, int count);

        // FDICreate (PERF perf, PFNALLOC pfnalloc, PFNFREE pfnfree, PFNOPEN pfnopen, PFNREAD pfnread, PFNWRITE pfnwrite, PFNCLOSE pfnclose, PFNSEEK pfnseek, int cpuType, PERF perf)
        // Creates an FDI context.
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern FdiContextHandle FDICreate(FdiAllocDelegate pfnalloc,
                                   FdiFreeDelegate pfnfree,
                                   FdiOpenDelegate pfnopen,
                                   FdiReadDelegate pfnread,
                                   FdiWriteDelegate pfnwrite,
                                   FdiCloseDelegate pfnclose,
                                   FdiSeekDelegate pfnseek,
                                   int cpuType,
                                   [MarshalAs(UnmanagedType.LPStruct)] ERF perf);

        // FDICopy (HFDI hfdi, char *pszCabinet, char *pszCabPath, int flags, PFNFDINOTIFY pfnfdin, PFNFDIDECRYPT pfnfdid, void *pvUser)
        // Iterates through the contents of a cabinet file - extracting files, getting information
        // or reporting errors or problems.
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FDICopy(FdiContextHandle hfdi, string pszCabinet, string pszCabPath, int flags, FdiNotifyDelegate pfnfdin, nint pfnfdid, nint pvUser);

        // FDIIsCabinet (HFDI hfdi, int hf, FDICABINETINFO *pfdici)
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FDIIsCabinet(FdiContextHandle hfdi, nint hf, [In][Out][MarshalAs(UnmanagedType.LPStruct)] CabinetInfo cabinetInfo);

        // FDIDestroy (HFDI hfdi)
        [DllImport("cabinet.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool FDIDestroy(nint handle);

        #region Converters

        /// <summary>
        /// Maps C runtime open flags to a .NET FileAccess. ReadWrite is tested first because it
        /// wins over any write bit; a bare create is treated as write-only; anything else,
        /// including zero, reads.
        /// </summary>
        internal static FileAccess ToFileAccess (this FnctlOpFlags oFlag)
        {
            if (oFlag.HasFlag (FnctlOpFlags.ReadWrite))
            {
                return FileAccess.ReadWrite;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.WriteOnly) || oFlag.HasFlag (FnctlOpFlags.CreateAndOpen))
            {
                return FileAccess.Write;
            }
            return FileAccess.Read;
        }

        /// <summary>
        /// Maps C runtime open flags to a .NET FileMode. Order matters, since combined flags must
        /// be matched before their single parts: create plus exclusive gives CreateNew before
        /// create alone gives Create.
        /// </summary>
        internal static FileMode ToFileMode (this FnctlOpFlags oFlag)
        {
            if (oFlag.HasFlag (FnctlOpFlags.CreateAndOpen) && oFlag.HasFlag (FnctlOpFlags.OpenIfNotExisting))
            {
                // Create plus the must-not-exist bit fails if the file is already there.
                return FileMode.CreateNew;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.CreateAndOpen) && oFlag.HasFlag (FnctlOpFlags.TruncateAndOpen))
            {
                return FileMode.Create;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.Append))
            {
                // Checked before a bare create, so Append with Create yields Append.
                return FileMode.Append;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.CreateAndOpen))
            {
                return FileMode.Create;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.ReadWrite))
            {
                return FileMode.Open;
            }
            else if (oFlag.HasFlag (FnctlOpFlags.TruncateAndOpen))
            {
                return FileMode.Truncate;
            }
            // Zero (read-only) and any unmatched combination open an existing file.
            return FileMode.Open;
        }

        #endregion // Converters
    }
}

using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using TALMEVIO.Win32.Print;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32
{
    /// <summary>
    /// <para>Windows API P/Invokes follow, grouped by library:</para>
    /// <para>winspool.drv: printers, jobs, drivers, ports, printer data, XcvData and change notifications</para>
    /// <para>wtsapi32.dll: terminal services sessions</para>
    /// <para>advapi32.dll: tokens, LSA lookups, security descriptors and registry notifications</para>
    /// <para>secur32.dll: user and computer name formats</para>
    /// <para>kernel32.dll / ntdll.dll: computer names, global memory, handles and the OS version</para>
    /// <para>netapi32.dll: domain membership and domain controllers</para>
    /// <para>setupapi.dll: INF files</para>
    /// Every string is UTF-16 and every function is the W variant where one exists.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        #region Constants

        internal const int ERROR_SUCCESS = 0;
        internal const int ERROR_INSUFFICIENT_BUFFER = 122;
        internal const int ERROR_MORE_DATA = 234;

        // Registry value types, as reported for printer data.
        internal const uint REG_NONE = 0;
        internal const uint REG_SZ = 1;
        internal const uint REG_EXPAND_SZ = 2;
        internal const uint REG_BINARY = 3;
        internal const uint REG_DWORD_LITTLE_ENDIAN = 4;
        internal const uint REG_DWORD_BIG_ENDIAN = 5;
        internal const uint REG_LINK = 6;
        internal const uint REG_MULTI_SZ = 7;
        internal const uint REG_QWORD_LITTLE_ENDIAN = 11;

        #endregion Constants

        #region winspool.drv

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool OpenPrinter(string pPrinterName, out SafePrinterHandle phPrinter, ref PrintDefaults pDefault);

        /// <summary>
        /// Opens with the default access of the caller; pDefault is normally IntPtr.Zero.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool OpenPrinter(string pPrinterName, out SafePrinterHandle phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", EntryPoint = "OpenPrinter2W", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool OpenPrinter2(string pPrinterName, out SafePrinterHandle phPrinter, ref PrintDefaults pDefault, ref PrinterOptions pOptions);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Returns an invalid handle on failure; a null pName means the local machine.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "AddPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafePrinterHandle AddPrinter(string? pName, uint Level, ref PrinterInfo2 pPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern bool DeletePrinter(SafePrinterHandle hPrinter);

        [DllImport("winspool.drv", EntryPoint = "DeletePrinterConnectionW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool DeletePrinterConnection(string pName);

        [DllImport("winspool.drv", EntryPoint = "GetDefaultPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetDefaultPrinter(StringBuilder pszBuffer, ref int pcchBuffer);

        [DllImport("winspool.drv", EntryPoint = "EnumPrintersW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool EnumPrinters(PrinterEnumFlags Flags, string? Name, uint Level, IntPtr pPrinterEnum, uint cbBuf, out uint pcbNeeded, out uint pcReturned);

        [DllImport("winspool.drv", EntryPoint = "GetPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetPrinter(SafePrinterHandle hPrinter, uint Level, IntPtr pPrinter, uint cbBuf, out uint pcbNeeded);

        [DllImport("winspool.drv", EntryPoint = "SetPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetPrinter(SafePrinterHandle hPrinter, uint Level, IntPtr pPrinter, PrinterCommand Command);

        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int DocumentProperties(IntPtr hWnd, SafePrinterHandle hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, DevModeFlags fMode);

        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int DeviceCapabilities(string pDevice, string? pPort, DeviceCapability fwCapability, IntPtr pOutput, IntPtr pDevMode);

        [DllImport("winspool.drv", EntryPoint = "EnumJobsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool EnumJobs(SafePrinterHandle hPrinter, uint FirstJob, uint NoJobs, uint Level, IntPtr pJob, uint cbBuf, out uint pcbNeeded, out uint pcReturned);

        [DllImport("winspool.drv", EntryPoint = "GetJobW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetJob(SafePrinterHandle hPrinter, uint JobId, uint Level, IntPtr pJob, uint cbBuf, out uint pcbNeeded);

        [DllImport("winspool.drv", EntryPoint = "SetJobW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetJob(SafePrinterHandle hPrinter, uint JobId, uint Level, IntPtr pJob, uint Command);

        [DllImport("winspool.drv", EntryPoint = "EnumPrinterDriversW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool EnumPrinterDrivers(string? pName, string pEnvironment, uint Level, IntPtr pDriverInfo, uint cbBuf, out uint pcbNeeded, out uint pcReturned);

        [DllImport("winspool.drv", EntryPoint = "EnumPortsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool EnumPorts(string? pName, uint Level, IntPtr pPort, uint cbBuf, out uint pcbNeeded, out uint pcReturned);

        /// <summary>
        /// Returns a Windows error code; pSubkey receives a double-NUL-terminated list and cbSubkey
        /// counts bytes.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrinterKeyW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint EnumPrinterKey(SafePrinterHandle hPrinter, string pKeyName, [Out] char[]? pSubkey, uint cbSubkey, out uint pcbSubkey);

        [DllImport("winspool.drv", EntryPoint = "EnumPrinterDataExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint EnumPrinterDataEx(SafePrinterHandle hPrinter, string pKeyName, IntPtr pEnumValues, uint cbEnumValues, out uint pcbEnumValues, out uint pnEnumValues);

        [DllImport("winspool.drv", EntryPoint = "GetPrinterDataExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint GetPrinterDataEx(SafePrinterHandle hPrinter, string pKeyName, string pValueName, out uint pType, IntPtr pData, uint nSize, out uint pcbNeeded);

        /// <summary>
        /// Sends a request to a port monitor through an XCV handle. The return value says whether
        /// the call reached the monitor; pdwStatus holds the monitor's own result.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "XcvDataW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool XcvData(SafePrinterHandle hXcv, string pszDataName, IntPtr pInputData, uint cbInputData, IntPtr pOutputData, uint cbOutputData, out uint pcbOutputNeeded, out uint pdwStatus);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern SafePrinterChangeNotificationHandle FindFirstPrinterChangeNotification(SafePrinterHandle hPrinter, PrinterChangeFilter fdwFilter, PrinterChangeOptions fdwOptions, IntPtr pPrinterNotifyOptions);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern bool FindNextPrinterChangeNotification(SafePrinterChangeNotificationHandle hChange, out PrinterChangeFilter pdwChange, IntPtr pvReserved, out SafePrinterNotifyInfoHandle ppPrinterNotifyInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern bool FindClosePrinterChangeNotification(IntPtr hChange);

        [DllImport("winspool.drv", SetLastError = true)]
        internal static extern bool FreePrinterNotifyInfo(IntPtr pPrinterNotifyInfo);

        #endregion winspool.drv

        #region wtsapi32.dll

        [DllImport("wtsapi32.dll", EntryPoint = "WTSOpenServerW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeWtsServerHandle WTSOpenServer(string pServerName);

        [DllImport("wtsapi32.dll")]
        internal static extern void WTSCloseServer(IntPtr hServer);

        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateSessionsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WTSEnumerateSessions(SafeWtsServerHandle hServer, uint Reserved, uint Version, out SafeWtsSessionInfoHandle ppSessionInfo, out uint pCount);

        /// <summary>
        /// pLevel must be 1 on input and stays 1 on return; the buffer holds WTS_SESSION_INFO_1W
        /// entries and is freed with WTSFreeMemoryEx.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateSessionsExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WTSEnumerateSessionsEx(SafeWtsServerHandle hServer, ref uint pLevel, uint Filter, out SafeWtsSessionInfoExHandle ppSessionInfo, out uint pCount);

        /// <summary>
        /// SessionId is a DWORD; WTS_CURRENT_SESSION (-1) has the same bits as 0xFFFFFFFF.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSQuerySessionInformationW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WTSQuerySessionInformationW(SafeWtsServerHandle hServer, int SessionId, SessionInfoClass WTSInfoClass, out SafeWtsSessionInfoHandle ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        internal static extern bool WTSQueryUserToken(uint SessionId, out SafeTokenHandle phToken);

        [DllImport("wtsapi32.dll")]
        internal static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("wtsapi32.dll", EntryPoint = "WTSFreeMemoryExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WTSFreeMemoryEx(SessionInfoType WTSTypeClass, IntPtr pMemory, uint NumberOfEntries);

        #endregion wtsapi32.dll

        #region advapi32.dll

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool GetTokenInformation(SafeTokenHandle TokenHandle, TokenInformationClass TokenInformationClass, IntPtr TokenInformation, uint TokenInformationLength, out uint ReturnLength);

        /// <summary>
        /// Returns an NTSTATUS. A null SystemName means the local machine.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern uint LsaOpenPolicy([In] LSA_UNICODE_STRING[]? SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, AccessMask DesiredAccess, out SafeLsaPolicyHandle PolicyHandle);

        /// <summary>
        /// Returns an NTSTATUS; STATUS_SOME_NOT_MAPPED still fills both lists. Both lists are freed
        /// with LsaFreeMemory.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern uint LsaLookupSids(SafeLsaPolicyHandle PolicyHandle, int Count, [In] IntPtr[] Sids, ref SafeLsaMemoryHandle ReferencedDomains, ref SafeLsaMemoryHandle Names);

        [DllImport("advapi32.dll")]
        internal static extern uint LsaFreeMemory(IntPtr Buffer);

        [DllImport("advapi32.dll")]
        internal static extern uint LsaClose(IntPtr ObjectHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern uint GetSecurityDescriptorLength(IntPtr pSecurityDescriptor);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern int RegNotifyChangeKeyValue(SafeRegistryHandle hKey, bool bWatchSubtree, RegistryChangeNotificationFilter dwNotifyFilter, SafeWaitHandle hEvent, bool fAsynchronous);

        #endregion advapi32.dll

        #region secur32.dll

        /// <summary>
        /// nSize counts characters. With a null buffer the call fails and reports the size needed.
        /// </summary>
        [DllImport("secur32.dll", EntryPoint = "GetUserNameExW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetUserNameEx(ExtendedNameFormat NameFormat, StringBuilder? lpNameBuffer, ref uint nSize);

        [DllImport("secur32.dll", EntryPoint = "GetComputerObjectNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetComputerObjectName(ExtendedNameFormat NameFormat, StringBuilder? lpNameBuffer, ref uint nSize);

        [DllImport("secur32.dll", EntryPoint = "TranslateNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool TranslateName(string lpAccountName, ExtendedNameFormat AccountNameFormat, ExtendedNameFormat DesiredNameFormat, StringBuilder? lpTranslatedName, ref uint nSize);

        #endregion secur32.dll

        #region kernel32.dll / ntdll.dll

        [DllImport("kernel32.dll", EntryPoint = "GetComputerNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetComputerName(StringBuilder lpBuffer, ref int nSize);

        /// <summary>
        /// NameType is a COMPUTER_NAME_FORMAT value; nSize counts characters.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetComputerNameExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetComputerNameEx(int NameType, StringBuilder? lpBuffer, ref uint nSize);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Returns an NTSTATUS. dwOSVersionInfoSize must be set before the call.
        /// </summary>
        [DllImport("ntdll.dll")]
        internal static extern int RtlGetVersion(ref OSVERSIONINFOEX lpVersionInformation);

        #endregion kernel32.dll / ntdll.dll

        #region netapi32.dll

        /// <summary>
        /// lpNameBuffer is allocated by the system and freed with NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        internal static extern int NetGetJoinInformation(string? lpServer, out IntPtr lpNameBuffer, out NetJoinStatus BufferType);

        [DllImport("netapi32.dll")]
        internal static extern int NetApiBufferFree(IntPtr Buffer);

        [DllImport("netapi32.dll", EntryPoint = "DsGetDcNameW", CharSet = CharSet.Unicode)]
        internal static extern int DsGetDcName(string? ComputerName, string DomainName, IntPtr DomainGuid, string? SiteName, DsGetDcNameFlags Flags, out SafeNetApiBufferHandle DomainControllerInfo);

        #endregion netapi32.dll

        #region setupapi.dll

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE on failure; ErrorLine is the line of a syntax error.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupOpenInfFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeInfHandle SetupOpenInfFile(string FileName, string InfClass, uint InfStyle, out uint ErrorLine);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern void SetupCloseInfFile(IntPtr InfHandle);

        /// <summary>
        /// Fails with ERROR_NO_MORE_ITEMS once Index passes the last section.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupEnumInfSectionsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupEnumInfSections(SafeInfHandle InfHandle, uint Index, StringBuilder Buffer, uint Size, out uint SizeNeeded);

        [DllImport("setupapi.dll", EntryPoint = "SetupFindFirstLineW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupFindFirstLine(SafeInfHandle InfHandle, string Section, string? Key, ref INFCONTEXT Context);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupFindNextLine(ref INFCONTEXT ContextIn, ref INFCONTEXT ContextOut);

        [DllImport("setupapi.dll", EntryPoint = "SetupFindNextMatchLineW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupFindNextMatchLine(ref INFCONTEXT ContextIn, string Key, ref INFCONTEXT ContextOut);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern uint SetupGetFieldCount(ref INFCONTEXT Context);

        [DllImport("setupapi.dll", EntryPoint = "SetupGetStringFieldW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupGetStringField(ref INFCONTEXT Context, uint FieldIndex, StringBuilder ReturnBuffer, uint ReturnBufferSize, out uint RequiredSize);

        #endregion setupapi.dll
    }
}

using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32
{
    /// <summary>
    /// Starts a process in the desktop session of the user logged on to a Windows session, from a
    /// service running as LocalSystem (WTSQueryUserToken, DuplicateTokenEx, CreateEnvironmentBlock,
    /// CreateProcessAsUser).
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class UserProcess
    {
        private const uint MAXIMUM_ALLOWED = 0x02000000;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;
        private const uint NORMAL_PRIORITY_CLASS = 0x00000020;
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        /// <summary>
        /// Starts <paramref name="applicationPath"/> as the user of <paramref name="sessionId"/> on
        /// that user's interactive desktop, with the user's environment, and returns its process id.
        /// </summary>
        /// <param name="description">What is started, for error messages and the console title.</param>
        public static uint StartUserProcess(uint sessionId, string applicationPath, string description, string workingDirectory)
        {
            ArgumentException.ThrowIfNullOrEmpty(applicationPath);

            if (!UnsafeNativeMethods.WTSQueryUserToken(sessionId, out SafeTokenHandle userToken))
            {
                throw new WindowsException(Marshal.GetLastWin32Error(), $"Error querying user token for session {sessionId} to start {description}");
            }

            using (userToken)
            {
                if (!DuplicateTokenEx(userToken, MAXIMUM_ALLOWED, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out SafeTokenHandle primaryToken))
                {
                    throw new WindowsException(Marshal.GetLastWin32Error(), $"Error duplicating user token for session {sessionId} to start {description}");
                }

                using (primaryToken)
                {
                    if (!CreateEnvironmentBlock(out IntPtr environment, primaryToken, false))
                    {
                        throw new WindowsException(Marshal.GetLastWin32Error(), $"Error creating the user environment for session {sessionId} to start {description}");
                    }

                    try
                    {
                        var startupInfo = new STARTUPINFO
                        {
                            cb = Marshal.SizeOf<STARTUPINFO>(),
                            lpDesktop = @"winsta0\default",
                            lpTitle = description
                        };

                        // CreateProcessAsUserW may write to the command line buffer.
                        var commandLine = new StringBuilder($"\"{applicationPath}\"");

                        if (!CreateProcessAsUser(primaryToken, null, commandLine, IntPtr.Zero, IntPtr.Zero, false,
                                NORMAL_PRIORITY_CLASS | CREATE_UNICODE_ENVIRONMENT, environment,
                                string.IsNullOrEmpty(workingDirectory) ? null : workingDirectory,
                                ref startupInfo, out PROCESS_INFORMATION processInformation))
                        {
                            throw new WindowsException(Marshal.GetLastWin32Error(), $"Error starting {description} ({applicationPath}) in session {sessionId}");
                        }

                        CloseHandle(processInformation.hThread);
                        CloseHandle(processInformation.hProcess);

                        return processInformation.dwProcessId;
                    }
                    finally
                    {
                        DestroyEnvironmentBlock(environment);
                    }
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string? lpReserved;
            public string? lpDesktop;
            public string? lpTitle;
            public uint dwX;
            public uint dwY;
            public uint dwXSize;
            public uint dwYSize;
            public uint dwXCountChars;
            public uint dwYCountChars;
            public uint dwFillAttribute;
            public uint dwFlags;
            public ushort wShowWindow;
            public ushort cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(SafeTokenHandle hExistingToken, uint dwDesiredAccess, IntPtr lpTokenAttributes,
            int ImpersonationLevel, int TokenType, out SafeTokenHandle phNewToken);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, SafeTokenHandle hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        [DllImport("advapi32.dll", EntryPoint = "CreateProcessAsUserW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateProcessAsUser(SafeTokenHandle hToken, string? lpApplicationName, StringBuilder lpCommandLine,
            IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment,
            string? lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
    }
}

using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.VPSX.PDM;

namespace TALMEVIO.PersonalPrint.Service.IO;

/// <summary>
/// Locations of the files and directories of the Personal Print Manager on Windows, Linux and
/// macOS.
/// <para>
/// Each base directory can be moved with an environment variable: <c>PPM_CONFIG_DIR</c> (base and
/// custom configuration), <c>PPM_DATA_DIR</c> (machine-wide data), <c>PPM_LOG_DIR</c> (system log
/// files) and <c>PPM_USER_DATA_DIR</c> (per-user data). The directories below them (spool,
/// printers, drivers, audit records, log file paths, certificate path) can also be set in the
/// configuration, where their callers read them.
/// </para>
/// </summary>
public static class PathHelper
{
    private const string CompanyDirectoryName = "TALMEVIO";
    private const string ProductDirectoryName = "Personal Print Manager";
    private const string UnixDirectoryName = "personal-print-manager";
    private const string LauncherFileName = "TALMEVIO.PersonalPrint.Launcher";

    internal const string ConfigDirEnvironmentVariable = "PPM_CONFIG_DIR";
    internal const string DataDirEnvironmentVariable = "PPM_DATA_DIR";
    internal const string LogDirEnvironmentVariable = "PPM_LOG_DIR";
    internal const string UserDataDirEnvironmentVariable = "PPM_USER_DATA_DIR";

    private static bool IsWindows => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    private static bool IsLinux => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    private static bool IsMacOS => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

    /// <summary>
    /// Name of a layered configuration file, e.g. "personal-print-manager.custom.json".
    /// </summary>
    public static string GetConfigFileName(string suffix) =>
        $"{Constants.ConfigurationFileNamePrefix}{suffix}.json";

    /// <summary>
    /// Folder of the running executable, or the working directory in Development.
    /// </summary>
    public static string GetInstallDir(bool isDev) =>
        isDev ? Directory.GetCurrentDirectory() : AppContext.BaseDirectory;

    /// <summary>
    /// Folder of personal-print-manager.json: the working directory in Development; otherwise
    /// PPM_CONFIG_DIR when set, on Linux /etc/personal-print-manager when it holds the file, and
    /// else the folder of the executable.
    /// </summary>
    public static string GetConfigBasePath(bool isDev)
    {
        if (isDev)
        {
            return Directory.GetCurrentDirectory();
        }

        var overridden = GetOverride(ConfigDirEnvironmentVariable);
        if (overridden != null)
        {
            return overridden;
        }

        if (IsLinux && File.Exists(Path.Join(GetLinuxConfigDir(), Constants.InitialConfigurationFileName)))
        {
            return GetLinuxConfigDir();
        }

        return GetInstallDir(false);
    }

    /// <summary>
    /// Directory of the custom configuration file (personal-print-manager.custom.json).
    /// </summary>
    public static string GetCustomConfigPath() =>
        IsLinux ? GetOverride(ConfigDirEnvironmentVariable) ?? GetLinuxConfigDir() : GetPersonalPrintManagerCommonApplicationDataPath();

    /// <summary>
    /// Full path of the custom configuration file on Linux.
    /// </summary>
    public static string GetLinuxCustomConfigPath() =>
        Path.Join(GetOverride(ConfigDirEnvironmentVariable) ?? GetLinuxConfigDir(), Constants.CustomConfigurationFileName);

    /// <summary>
    /// Machine-wide data: %ProgramData%\TALMEVIO\Personal Print Manager,
    /// /var/lib/personal-print-manager or /Library/Application Support/TALMEVIO/Personal Print Manager.
    /// </summary>
    public static string GetPersonalPrintManagerCommonApplicationDataPath()
    {
        var overridden = GetOverride(DataDirEnvironmentVariable);
        if (overridden != null)
        {
            return overridden;
        }

        if (IsLinux)
        {
            return Path.Join("/var/lib", UnixDirectoryName);
        }

        if (IsMacOS)
        {
            return Path.Join("/Library/Application Support", CompanyDirectoryName, ProductDirectoryName);
        }

        return Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            CompanyDirectoryName, ProductDirectoryName);
    }

    /// <summary>
    /// Data of the current user: %LOCALAPPDATA%\TALMEVIO\Personal Print Manager,
    /// $XDG_CONFIG_HOME/personal-print-manager (~/.config/personal-print-manager) or
    /// ~/Library/Application Support/TALMEVIO/Personal Print Manager. Writable by the user itself,
    /// so it is created when missing.
    /// </summary>
    public static string GetPersonalPrintManagerLocalAppDataPath() => EnsureDirectory(GetLocalAppDataPath());

    private static string GetLocalAppDataPath()
    {
        var overridden = GetOverride(UserDataDirEnvironmentVariable);
        if (overridden != null)
        {
            return overridden;
        }

        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);

        if (IsLinux)
        {
            var configHome = GetOverride("XDG_CONFIG_HOME") ?? Path.Join(home, ".config");
            return Path.Join(configHome, UnixDirectoryName);
        }

        if (IsMacOS)
        {
            return Path.Join(home, "Library", "Application Support", CompanyDirectoryName, ProductDirectoryName);
        }

        return Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            CompanyDirectoryName, ProductDirectoryName);
    }

    /// <summary>
    /// Port, key and certificate of the running user service, written by the user service.
    /// </summary>
    public static string GetPersonalPrintManagerClientConfigPath() =>
        Path.Join(GetPersonalPrintManagerLocalAppDataPath(), "clientConfig.json");

    /// <summary>
    /// Key the system service writes at start and the user service signs its tokens with.
    /// </summary>
    public static string GetSystemServiceAuthConfigPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "systemService.cfg");

    /// <summary>
    /// Gateway bootstrap registration read by "system init".
    /// </summary>
    public static string GetSystemServiceBootstrapPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "bootstrap.json");

    /// <summary>
    /// Public certificate of the system service, read by the user service to trust it.
    /// </summary>
    public static string GetDefaultSystemServicePublicCertificatePath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "systemService.pem");

    /// <summary>
    /// Protected certificate file of the user service (Windows).
    /// </summary>
    public static string GetUserServiceCertificateFilePath() =>
        Path.Join(GetPersonalPrintManagerLocalAppDataPath(), "userService.cert");

    /// <summary>
    /// Log files of the system service and of elevated commands.
    /// </summary>
    public static string GetDefaultSystemLogFilesPath()
    {
        var overridden = GetOverride(LogDirEnvironmentVariable);
        if (overridden != null)
        {
            return overridden;
        }

        if (IsLinux)
        {
            return Path.Join("/var/log", UnixDirectoryName);
        }

        if (IsMacOS)
        {
            return Path.Join("/Library/Logs", CompanyDirectoryName, ProductDirectoryName);
        }

        return Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "logs");
    }

    /// <summary>
    /// Log files of the user service and of the commands of a user (created when missing).
    /// </summary>
    public static string GetDefaultUserLogFilesDirPath() =>
        EnsureDirectory(Path.Join(GetPersonalPrintManagerLocalAppDataPath(), "logs"));

    public static string GetManagedSpoolDirPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "spool");

    public static string GetManagedPrinterDirPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "printers");

    public static string GetManagedDriverDirPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "drivers");

    public static string GetManagedAuditRecordsDirPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "audit");

    public static string GetLocalReleaseTicketDirPath() =>
        Path.Join(GetPersonalPrintManagerCommonApplicationDataPath(), "tickets");

    /// <summary>
    /// Windows INF folder, which holds setupapi.dev.log.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetDriverInstallDir() =>
        Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "INF");

    /// <summary>
    /// Install folder of VPSX Printer Driver Management, or an empty string when it is absent.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetDrvxInstallDir() =>
        new PdmInfo().GetInstallDirectory() ?? string.Empty;

    /// <summary>
    /// The UI launcher beside the service executable.
    /// </summary>
    public static string GetExecutablePath(bool isDevelopment) =>
        Path.Join(GetWorkingDirectory(isDevelopment), IsWindows ? LauncherFileName + ".exe" : LauncherFileName);

    public static string GetWorkingDirectory(bool isDevelopment) => GetInstallDir(isDevelopment);

    /// <summary>
    /// Preferences of the current user.
    /// </summary>
    public static string GetPreferencesConfigPath() =>
        Path.Join(GetPersonalPrintManagerLocalAppDataPath(), "preferences.json");

    /// <summary>
    /// Saved Personal Print Director login of the current user.
    /// </summary>
    public static string GetPersonalPrintDirectorAuthCfgPath() =>
        Path.Join(GetPersonalPrintManagerLocalAppDataPath(), "auth.cfg");

    private static string GetLinuxConfigDir() => Path.Join("/etc", UnixDirectoryName);

    private static string EnsureDirectory(string path)
    {
        try
        {
            Directory.CreateDirectory(path);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // Callers that write there report the failure themselves.
        }

        return path;
    }

    private static string? GetOverride(string environmentVariable)
    {
        var value = Environment.GetEnvironmentVariable(environmentVariable);
        return string.IsNullOrWhiteSpace(value) ? null : value;
    }
}

/*
 * Reads from the local-machine registry hive, on this machine or a remote one, where the PDM
 * software is installed and which printers it manages. It can also run drvaddprt.exe from that
 * install to add a printer. The constructors open the PDM root key in the 64-bit view, plus the
 * 32-bit view when allowed or supplied. Initialize keeps the first view that has a Managed
 * Printers subkey and moves ownership of those keys into fields. Keys not kept are closed in
 * finally blocks. Kept keys are listed in _keysToDispose and closed by Dispose, after which
 * GetManagedPrinters throws.
 */
using System.Diagnostics;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.VPSX.PDM;

[SupportedOSPlatform("windows")]
public sealed class PdmInfo : IDisposable {
    /// <summary>
    /// A null or empty serverPath reads this machine's registry; any other value opens the remote
    /// hive. Example: with allow32Bit false and no Managed Printers key in the 64-bit view,
    /// construction still succeeds if the 64-bit root has an Install Directory value.
    /// </summary>
    public PdmInfo(string? serverPath = null, bool allow32Bit = false) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        RegistryKey? key32Bit = null;
        RegistryKey? localMachineKey = null;
        RegistryKey? pdm32BitKey = null;
        RegistryKey? pdmMainKey = null;
        try {
            localMachineKey = OpenLocalMachineKey(serverPath, RegistryView.Registry64);
            if (allow32Bit) {
                key32Bit = OpenLocalMachineKey(serverPath, RegistryView.Registry32);
            }
            pdmMainKey = localMachineKey?.OpenSubKey(PDM_ROOT_KEY);
            pdm32BitKey = key32Bit?.OpenSubKey(PDM_ROOT_KEY);

            // keepLmKeys false lets Initialize take the local-machine key it keeps and null the
            // local, so the finally block skips it.
            Initialize(ref key32Bit, ref pdm32BitKey, ref localMachineKey, ref pdmMainKey, keepLmKeys:false);
        } catch (Exception) {
            // Closes any keys already moved into fields, since this object is never returned when
            // construction fails.
            CloseKey(ref _managedPrintersKey);
            CloseKey(ref _pdmRootKey);
            CloseKey(ref _localMachineKey);
            throw;
        } finally {
            CloseKey(ref key32Bit);
            CloseKey(ref pdm32BitKey);
            CloseKey(ref localMachineKey);
            CloseKey(ref pdmMainKey);
        }

        // Entries are null when no Managed Printers key was found; Dispose skips nulls.
        _keysToDispose?.Add(_localMachineKey!);
        _keysToDispose?.Add(_pdmRootKey!);
        _keysToDispose?.Add(_managedPrintersKey!);
    }

    /// <summary>
    /// The caller keeps ownership of both local-machine keys. They are passed with keepLmKeys true
    /// and left out of _keysToDispose, while the PDM keys opened here are added.
    /// </summary>
    public PdmInfo(RegistryKey? localMachine32Key, RegistryKey? localMachine64Key) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        RegistryKey? pdm32BitKey = null;
        RegistryKey? pdmMainKey = null;
        try {
            pdm32BitKey = localMachine32Key?.OpenSubKey(PDM_ROOT_KEY);
            pdmMainKey = localMachine64Key?.OpenSubKey(PDM_ROOT_KEY);

            Initialize(ref localMachine32Key, ref pdm32BitKey, ref localMachine64Key, ref pdmMainKey, keepLmKeys:true);
        } catch (Exception) {
            CloseKey(ref _managedPrintersKey);
            CloseKey(ref _pdmRootKey);
            throw;
        } finally {
            CloseKey(ref pdm32BitKey);
            CloseKey(ref pdmMainKey);
        }

        _keysToDispose?.Add(_pdmRootKey!);
        _keysToDispose?.Add(_managedPrintersKey!);
    }

    private static RegistryKey? OpenLocalMachineKey(string? workstation, RegistryView view) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (string.IsNullOrEmpty(workstation)) {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
        }

        return RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, workstation, view);
    }

    /// <summary>
    /// The install directory comes from the 64-bit PDM root, with the 32-bit root as fallback. The
    /// 64-bit Managed Printers key is preferred. The method throws only when neither view has that
    /// key and no install directory was read.
    /// </summary>
    private void Initialize(ref RegistryKey? lm32Key, ref RegistryKey? pdm32Key,
        ref RegistryKey? lm64Key, ref RegistryKey? pdm64Key, bool keepLmKeys) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        object? installDir = null;
        if (pdm64Key != null) {
            installDir = pdm64Key.GetValue(INSTALL_DIRECTORY_VALUE);
        }
        if (installDir == null && pdm32Key != null) {
            installDir = pdm32Key.GetValue(INSTALL_DIRECTORY_VALUE);
        }
        if (installDir != null) {
            _installDirectory = installDir.ToString();
        }

        if (CheckForPdmManagedPrinters(ref lm64Key, ref pdm64Key, keepLmKeys)) {
            return;
        }

        if (!CheckForPdmManagedPrinters(ref lm32Key, ref pdm32Key, keepLmKeys) &&
            string.IsNullOrEmpty(_installDirectory)) {
            throw new Exception("PDM not found in either 32-bit or 64-bit registry views.");
        }
    }

    /// <summary>
    /// Returns true at once if a key was already chosen, so the 32-bit check after a 64-bit success
    /// cannot replace it. On success the keys move into fields and the caller's references are
    /// nulled, the local-machine one only when keepLmKeys is false, so the caller's cleanup does
    /// not close them.
    /// </summary>
    private bool CheckForPdmManagedPrinters(ref RegistryKey? lmKey, ref RegistryKey? pdmKey, bool keepLmKeys) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (_managedPrintersKey != null) {
            return true;
        }

        if (pdmKey != null) {
            _managedPrintersKey = pdmKey.OpenSubKey(MANAGED_PRINTERS_SUBKEY);
            if (_managedPrintersKey != null) {
                _localMachineKey = lmKey;
                _pdmRootKey = pdmKey;

                if (!keepLmKeys) {
                    lmKey = null;
                }
                pdmKey = null;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Nulling the reference lets catch and finally call this on the same variable without
    /// disposing the key twice.
    /// </summary>
    private static void CloseKey(ref RegistryKey? key) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (key != null) {
            key.Dispose();
            key = null;
        }
    }

    /// <summary>
    /// Throws if disposed; returns an empty list when the managed printers key was not found, which
    /// happens when only an install directory exists.
    /// </summary>
    public List<PdmPrinter> GetManagedPrinters() {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (IsDisposed()) {
            throw new ObjectDisposedException("PdmInfo", "The PdmInfo object has already been disposed.");
        }

        var printers = new List<PdmPrinter>();
        if (_managedPrintersKey == null) {
            return printers;
        }
        // Each printer is a subkey named by its id, and that subkey is disposed right after its
        // PdmPrinter is constructed.
        foreach (var printerId in _managedPrintersKey.GetSubKeyNames()) {
            using (var subKey = _managedPrintersKey.OpenSubKey(printerId)) {
                printers.Add(new PdmPrinter(printerId, subKey!));
            }
        }
        return printers;
    }

    /// <summary>
    /// The registry value is tried first, then a fixed folder under Program Files, then the same
    /// folder under Program Files (x86). This still answers after Dispose, because the cached path
    /// is not cleared.
    /// </summary>
    public string? GetInstallDirectory() {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (!string.IsNullOrEmpty(_installDirectory)) {
            return _installDirectory;
        }

        string instDir6 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "TALMEVIO", "VPSX Printer Driver Management");
        if (Directory.Exists(instDir6)) {
            return instDir6;
        }
        string instDir3 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "TALMEVIO", "VPSX Printer Driver Management");
        if (Directory.Exists(instDir3)) {
            return instDir3;
        }
        return null;
    }

    /// <summary>
    /// Before any process starts, returns DrvAddPrtNotFound when there is no install directory or
    /// no drvaddprt.exe in it, and InvalidIppUrl when the URL fails validation. Otherwise returns
    /// the tool's exit code. Example: setAsDefault true and monitorPeriod 30 give the arguments
    /// URL, -d, -m, 30.
    /// </summary>
    public async Task<AddPrinterResult> AddPrinter(string ippUrl, bool setAsDefault = false, bool forceDirect = false,
        bool suppressPopupNotifications = false, bool registerWithServerX = true, int? monitorPeriod = null) {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        string? installDir = GetInstallDirectory();
        if (installDir is null) {
            return AddPrinterResult.DrvAddPrtNotFound;
        }

        string drvAddPrtPath = Path.Combine(installDir, "drvaddprt.exe");
        if (!File.Exists(drvAddPrtPath)) {
            return AddPrinterResult.DrvAddPrtNotFound;
        }

        if (!UriValidation.IsValidPrinterUri(ippUrl)) {
            return AddPrinterResult.InvalidIppUrl;
        }

        var args = new List<string>{ ippUrl };
        if (setAsDefault) {
            args.Add("-d");
        }
        if (forceDirect) {
            args.Add("-direct");
        }
        if (suppressPopupNotifications) {
            args.Add("-n");
        }
        if (!registerWithServerX) {
            args.Add("-r");
        }
        if (monitorPeriod != null) {
            args.Add("-m");
            args.Add($"{monitorPeriod}");
        }

        ProcessStartInfo startInfo = new ProcessStartInfo {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = drvAddPrtPath,
        };
        // ArgumentList passes each item as a separate argument, so a value containing spaces is
        // not split.
        foreach (string arg in args) {
            startInfo.ArgumentList.Add(arg);
        }
        using (Process proc = new Process()) {
            proc.StartInfo = startInfo;
            proc.Start();

            // Output and error are drained while waiting so the helper never blocks on a full pipe.
            Task<string> stdoutTask = proc.StandardOutput.ReadToEndAsync();
            Task<string> stderrTask = proc.StandardError.ReadToEndAsync();
            await proc.WaitForExitAsync()
                .ConfigureAwait(false);
            await Task.WhenAll(stdoutTask, stderrTask)
                .ConfigureAwait(false);

            // The collected output is discarded; the exit code is cast even if it has no named
            // AddPrinterResult member.
            return (AddPrinterResult)proc.ExitCode;
        }
    }

    private bool IsDisposed() {
        return _disposed;
    }

    /// <summary>
    /// Sets _disposed so GetManagedPrinters throws, while GetInstallDirectory and AddPrinter keep
    /// working. A second call finds the list empty and only resets the fields.
    /// </summary>
    public void Dispose() {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        if (_keysToDispose != null) {
            foreach (RegistryKey key in _keysToDispose.Where((key) => key != null)) {
                key.Dispose();
            }
        }
        _keysToDispose?.Clear();

        _localMachineKey = null;
        _pdmRootKey = null;
        _managedPrintersKey = null;
        _disposed = true;
    }

    /// <summary>
    /// Path below the local-machine hive, looked up in each registry view.
    /// </summary>
    public const string PDM_ROOT_KEY = @"Software\Example Software, Inc.\VPSX Printer Driver Management";
    public const string MANAGED_PRINTERS_SUBKEY = "Managed Printers";
    public const string INSTALL_DIRECTORY_VALUE = "Install Directory";

    /// <summary>
    /// Null only off Windows, where every constructor throws before using it.
    /// </summary>
    private readonly List<RegistryKey?>? _keysToDispose = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? new List<RegistryKey?>() : null;
    private RegistryKey? _localMachineKey;
    private RegistryKey? _pdmRootKey;
    private RegistryKey? _managedPrintersKey;
    private string? _installDirectory;
    private bool _disposed;
}

/*
 * Windows printer updater that adds registry and driver-utility work to the shared update flow. A
 * single printer is refreshed by rebuilding it through the managed printer creator and saving the
 * result. A bulk update runs the base update first. It can then snapshot each managed printer's
 * base name and run the driver utility's update. When the gateway is enabled, sync also scans the
 * Managed Printers registry key for entries still keyed by a non-gateway IPP URL whose base name
 * matches an installed printer. Each such entry is moved to its gateway URI, marked non-Gateway,
 * or deleted, depending on the gateway migration settings.
 */
using System.Runtime.Versioning;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.VPSX.PDM;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

[SupportedOSPlatform("windows")]
public class WindowsPrinterUpdater : AbstractPrinterUpdater
{
  private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;
  private readonly IPrinterInstallInfoSource _installInfoSource;
  private readonly IPrinterRepository _printerRepository;
  private readonly IManagedPrinterCreator _managedPrinterCreator;
  private readonly IDrvUtilityExecutor _drvUtilityExecutor;
  private readonly IOptionsMonitor<InitConfigModel> _initConfig;
  /// <summary>
  /// The options monitors are read through CurrentValue at each use, so a reloaded setting is seen
  /// at its next use.
  /// </summary>
  private readonly IOptionsMonitor<GatewayPrinterMigration> _gatewayMigrationConfig;

  public WindowsPrinterUpdater(
    IPrinterRepository printerRepository,
    ILocalPrinterSource localPrinterSource,
    ILogger<WindowsPrinterUpdater> logger,
    ISystemServiceGatewayInteraction gatewayInteraction,
    IOptions<SystemServiceConfig> sysConfig,
    IManagedPrinterCreator managedPrinterCreator,
    IOptionsMonitor<LoginConfiguration> loginConfig,
    IPrinterInstallInfoSource installInfoSource,
    IDrvUtilityExecutor drvUtilityExecutor,
    IOptionsMonitor<InitConfigModel> initConfig,
    IOptionsMonitor<GatewayPrinterMigration> gatewayMigrationConfig
  )
    : base(printerRepository, logger, localPrinterSource, gatewayInteraction, sysConfig)
  {
    _printerRepository = printerRepository;
    _managedPrinterCreator = managedPrinterCreator;
    _loginConfig = loginConfig;
    _installInfoSource = installInfoSource;
    _drvUtilityExecutor = drvUtilityExecutor;
    _initConfig = initConfig;
    _gatewayMigrationConfig = gatewayMigrationConfig;
  }

  /// <summary>
  /// Rebuilds the printer with install type "update" and saves it. An UpdatesNotAllowed error is
  /// reported as Skipped rather than Failed; only other errors are logged.
  /// </summary>
  protected override async Task<PrinterUpdateResult> UpdatePrinterAsync(ManagedPrinter p, bool force, CancellationToken cancellationToken)
  {
    using var logScope = Logger.WithProperty("ippUrl", p.VpsxIppUrl)
      .WithProperty("printerName", p.VpsxPrinterName)
      .BeginScope();

    var result = await _managedPrinterCreator.CreateManagedPrinter(p.VpsxIppUrl, p.LocalName, installType: "update", cancellationToken: cancellationToken);
    if (result.IsSuccess)
    {
      await _printerRepository.AddOrUpdateAsync(result.Printer!);
      return PrinterUpdateResult.Success;
    }
    else if (result.ErrorType == PrinterAddErrorType.UpdatesNotAllowed)
    {
      return PrinterUpdateResult.Skipped;
    }
    else
    {
      Logger.WithProperty("errorType", result.ErrorType)
        .WithProperty("errorDescription", result.ErrorDescription)
        .LogError("Printer update failed");

      return PrinterUpdateResult.Failed;
    }
  }

  public override async Task UpdatePrintersAsync(SystemUpdateContext context, CancellationToken cancellationToken)
  {
    // The base update always runs, even when the extra steps below are skipped.
    await base.UpdatePrintersAsync(context, cancellationToken);

    var loginConfig = _loginConfig.CurrentValue;
    // A null login configuration makes the comparison true, so an automatic update with no login
    // configuration also stops here. A manual update always continues.
    if (loginConfig?.AuthenticationMethod != AuthenticationMethod.Gateway && !context.IsManual)
    {
      // Don't update printers if not using Gateway authentication for login and doing auto update
      return;
    }

    if (context.SavePrinterNames)
    {
      // Runs before the driver utility update so the current names are kept under OldBaseName.
      SavePrinterNames();
    }

    Logger.LogTrace("Executing Drv Utility printer update");
    try
    {
      var drvOptions = new DrvUtilityOptions { LogDebug = context.EnableDebug, };
      // The option is only ever switched on here; otherwise the DrvUtilityOptions default is kept.
      if (_sysConfig?.NoZoneRestrictions == true)
      {
        drvOptions.NoZoneRestrictions = true;
      }

      var updateResult = await _drvUtilityExecutor.UpdateAsync(drvOptions, cancellationToken);
      // Set once the utility call returns, whatever its result code. An exception from the call
      // leaves the flag unset.
      context.NdrvuUpdateExecuted = true;
      if (updateResult == 0)
      {
        Logger.LogDebug("Drv Utility printer update initiated");
      }
    }
    catch (Exception e)
    {
      Logger.LogError(e, "Failed to run Drv Utility printer update");
    }
  }

  /// <summary>
  /// Gives the base sync the IPP URLs the local PDM reports instead of existingPrinters, and passes
  /// useLocalName as false. existingPrinters is used only for the gateway migration scan below.
  /// </summary>
  protected override async Task<IEnumerable<ManagedPrinter>> SyncManagedPrintersAsync(SystemUpdateContext context, IEnumerable<ManagedPrinter> managedPrinters, IEnumerable<string> existingPrinters, bool useLocalName, CancellationToken cancellationToken)
  {
    // Materialized once because the sequence is read by the base sync and again for the URL set; a
    // null input becomes an empty list.
    managedPrinters = managedPrinters?.ToList() ?? [];

    using var pdmInfo = new PdmInfo();

    // Retrieve VPSX server printers and get URI for each
    var pdmIppUris = pdmInfo.GetManagedPrinters().Select(p => p.IppUrl);
    // Case-insensitive, so PDM URLs match regardless of letter case.
    var pdmIppUriSet = pdmIppUris?.ToHashSet(StringComparer.OrdinalIgnoreCase) ?? [];

    var resultSet = (await base.SyncManagedPrintersAsync(context, managedPrinters, pdmIppUriSet, false, cancellationToken)).ToList();

    // Registry migration only applies when the gateway is enabled; otherwise the base result is
    // returned as is.
    if (!GatewayInteraction.IsGatewayEnabled()) return resultSet;

    var gatewayMigrationDisabled = _gatewayMigrationConfig.CurrentValue?.Disable is true;
    try
    {
      // Get registry keys for managed printers on system not retrieved from TALMEVIO/Gateway nor VPSX
      var remainingPrinterIppUris = managedPrinters.Select(p => p.VpsxIppUrl).ToHashSet(StringComparer.OrdinalIgnoreCase);
      var existingPrinterSet = existingPrinters?.ToHashSet(StringComparer.OrdinalIgnoreCase) ?? [];

      using var managedPrintersKey = GetManagedPrintersKey(writeable: true);

      // Get sub-keys that are not gateway printers and whose printer name matches a printer in this system
      // Registry keys names are IPP URLs, so this is checking for changes between VPSX printer and gateway printer
      var candidatePrinters = new List<GatewayMigrateCandidate>();
      var subKeys = managedPrintersKey.GetSubKeyNames();
      foreach (var key in subKeys)
      {
        if (remainingPrinterIppUris.Contains(key)) continue; // Already processed

        var printerName = key.SubstringAfterLast('/');
        var gatewayUri = GatewayInteraction.GetGatewayPrinterUri(printerName)?.ToString();
        // Skips keys with no gateway URI for the name, and keys already named by their gateway
        // URI, which are therefore already migrated.
        if (gatewayUri == null ||
            key.Equals(gatewayUri, StringComparison.OrdinalIgnoreCase)) continue;

        // Get base name of printer - must actually be this printer on this server
        string? baseName;
        // Opened read-only and disposed before any change is made through the parent key.
        using (var subKey = managedPrintersKey.OpenSubKey(key, writable: false))
        {
          if (subKey == null) continue;
          baseName = subKey.GetValue("BaseName")?.ToString();
        }

        // Only entries whose BaseName matches an installed printer name, compared
        // case-insensitively, go further.
        if (string.IsNullOrEmpty(baseName) ||
            !existingPrinterSet.Contains(baseName)) continue;

        if (gatewayMigrationDisabled)
        {
          // With migration disabled, a match is flagged NonGateway instead of being collected.
          MarkAsNonGatewayPrinter(managedPrintersKey, key);
        }
        else
        {
          candidatePrinters.Add(new GatewayMigrateCandidate
          {
            LocalPrinterName = baseName,
            NewUri = gatewayUri,
            OldUri = key,
            VpsxPrinterName = printerName,
          });
        }
      }

      // Candidates are migrated after the scan, using the same writable key.
      await MigrateCandidatesAsync(managedPrintersKey, candidatePrinters, cancellationToken);
    }
    catch (Exception e)
    {
      Logger.LogError(e, "Failed to create Managed Printers for each existing DRVX pritner");
    }

    return resultSet;
  }

  /// <summary>
  /// Sets DWORD NonGateway = 1 on an existing subkey. A missing subkey is turned into an exception
  /// so it is logged like any other failure; nothing propagates to the caller.
  /// </summary>
  private void MarkAsNonGatewayPrinter(RegistryKey managedPrintersKey, string ippUrl)
  {
    try
    {
      using var subKey = managedPrintersKey.OpenSubKey(ippUrl, writable: true);
      if (subKey == null) throw new InvalidOperationException("Managed printer sub key does not exist");

      subKey.SetValue("NonGateway", 1, RegistryValueKind.DWord);
      Logger.WithProperty("ippUrl", ippUrl).LogInformation("Printer marked in registry as a non-Gateway printer");
    }
    catch (Exception ex)
    {
      Logger
        .WithProperty("managedPrintersKey", managedPrintersKey.Name)
        .WithProperty("ippUrl", ippUrl)
        .LogError(ex, "Failed to mark printer in registry as a non-Gateway printer");
    }
  }

  /// <summary>
  /// Looks up Windows install info for each candidate's new URI. A missing driver, or any exception
  /// other than PrinterNotFound, marks the old key non-Gateway. An exception thrown by
  /// MigrateToGatewayPrinter takes the same path because the call is inside the try. Each candidate
  /// is handled on its own, so one failure does not stop the rest.
  /// </summary>
  private async Task MigrateCandidatesAsync(RegistryKey managedPrintersKey, IEnumerable<GatewayMigrateCandidate> candidates, CancellationToken cancellationToken)
  {
    foreach (var candidate in candidates)
    {
      using var logScope = Logger.WithProperty("oldUri", candidate.OldUri)
        .WithProperty("newUri", candidate.NewUri)
        .WithProperty("localPrinterName", candidate.LocalPrinterName)
        .WithProperty("printerName", candidate.VpsxPrinterName)
        .BeginScope();
      try
      {
        var gatewayPrinter = await _installInfoSource.GetPrinterWindowsInstallInfoAsync(candidate.NewUri, "new", cancellationToken);
        if (gatewayPrinter.IsNoDriverDefined)
        {
          Logger.LogError("No driver defined for printer found via TALMEVIO/Gateway. Marking printer as non-Gateway.");
          MarkAsNonGatewayPrinter(managedPrintersKey, candidate.OldUri);
          continue;
        }

        MigrateToGatewayPrinter(managedPrintersKey, candidate.OldUri, candidate.NewUri, candidate.LocalPrinterName);
      }
      catch (PrinterAddException ex) when (ex.ErrorType == PrinterAddErrorType.PrinterNotFound)
      {
        // DeleteIfNotFound decides between removing the printer with its registry key and keeping
        // it flagged as non-Gateway.
        if (_gatewayMigrationConfig.CurrentValue?.DeleteIfNotFound is true)
        {
          Logger.LogWarning("No matching printer found via TALMEVIO/Gateway. Printer will be deleted.");
          DeletePrinter(managedPrintersKey, candidate.OldUri, candidate.LocalPrinterName);
        }
        else
        {
          Logger.LogWarning("No matching printer found via TALMEVIO/Gateway. Marking printer as non-Gateway.");
          MarkAsNonGatewayPrinter(managedPrintersKey, candidate.OldUri);
        }

        continue;
      }
      catch (Exception ex)
      {
        Logger.LogError(ex, "Failed to retrieve printer install info - Cannot migrate to the Gateway URL");
        MarkAsNonGatewayPrinter(managedPrintersKey, candidate.OldUri);
        continue;
      }
    }
  }

  /// <summary>
  /// Returns the Managed Printers key, creating it when OpenSubKey finds none.
  /// </summary>
  private static RegistryKey GetManagedPrintersKey(bool writeable)
  {
    const string keyPath =
      @"Software\Example Software, Inc.\VPSX Printer Driver Management\Managed Printers";
    return Registry.LocalMachine.OpenSubKey(keyPath, writeable)
      ?? Registry.LocalMachine.CreateSubKey(keyPath, writeable);
  }

  /// <summary>
  /// After the base class handles the URL change, the registry entry is moved through the same
  /// candidate path as a single candidate. CancellationToken.None is used because no token is
  /// available here.
  /// </summary>
  protected override async Task<ManagedPrinter> ProcessPrinterUrlChangeAsync(ManagedPrinter p, Uri expectedUri)
  {
    var result = await base.ProcessPrinterUrlChangeAsync(p, expectedUri);

    // Migrate the TALMEVIO/VPSX URL to the Gateway URL in the Managed Printers registry keys
    try
    {
      using var managedPrintersKey = GetManagedPrintersKey(writeable: true);

      var newUri = expectedUri.ToString();
      var oldUri = p.VpsxIppUrl;
      await MigrateCandidatesAsync(managedPrintersKey, [new()
      {
        OldUri = oldUri,
        NewUri = newUri,
        LocalPrinterName = p.LocalName,
        VpsxPrinterName = p.VpsxPrinterName,
      }], CancellationToken.None);
    }
    catch (Exception ex)
    {
      // Registry failures are logged only; the base result is returned either way.
      Logger.LogError(ex, "Failed to update DRVX Managed Printers registry keys to reflect printer URI change");
    }

    return result;
  }

  /// <summary>
  /// If no subkey named newUri exists (case-insensitive), the old key's values are copied to a new
  /// key and the old key is deleted. Otherwise the old entry is deleted with its printer, or marked
  /// non-Gateway, according to DeleteIfDuplicate.
  /// </summary>
  private void MigrateToGatewayPrinter(RegistryKey managedPrintersKey, string oldUri, string newUri, string oldBaseName)
  {
    Logger.LogInformation("Migrating printer to TALMEVIO/Gateway");

    if (!managedPrintersKey.GetSubKeyNames().Any(uri => newUri.Equals(uri, StringComparison.OrdinalIgnoreCase)))
    {
      // Gateway key not already present - copy old to new and delete old
      using (var oldSubKey = managedPrintersKey.OpenSubKey(oldUri))
      {
        // Checked before creating the new key, so a missing old key never leaves an empty gateway
        // key behind.
        if (oldSubKey == null)
        {
          Logger.LogWarning("DRVX Managed Printer registry key with old URI does not exist. Nothing to migrate.");
          return;
        }
      }

      using var gatewaySubKey = managedPrintersKey.CreateSubKey(newUri, writable: true);

      Logger.LogInformation("Copying DRVX Managed Printer registry key to new URI");
      // Values are copied before the old tree is deleted, so the settings survive the move.
      using (var subKey = managedPrintersKey.OpenSubKey(oldUri))
      {
        CopyKeyValues(subKey, gatewaySubKey);
      }

      Logger.LogInformation("Deleting DRVX Managed Printer registry key with old URI");
      managedPrintersKey.DeleteSubKeyTree(oldUri);
    }
    else
    {
      // A Gateway registry key exists for this printer
      if (_gatewayMigrationConfig.CurrentValue?.DeleteIfDuplicate is true)
      {
        Logger.LogInformation("An equivalent TALMEVIO/Gateway printer already exists. Printer will be deleted.");
        DeletePrinter(managedPrintersKey, oldUri, oldBaseName);
      }
      else
      {
        Logger.LogInformation("An equivalent TALMEVIO/Gateway printer already exists. Printer will be marked as non-Gateway");
        MarkAsNonGatewayPrinter(managedPrintersKey, oldUri);
      }
    }
  }

  /// <summary>
  /// Copies each value with its original registry kind. DoNotExpandEnvironmentNames keeps
  /// expandable strings unexpanded, so they are stored exactly as in the source. NonGateway is not
  /// carried over, so the migrated key is not flagged, and null values are skipped.
  /// </summary>
  private static void CopyKeyValues(RegistryKey source, RegistryKey dest)
  {
    var valueNames = source.GetValueNames();
    foreach (var valueName in valueNames)
    {
      if (valueName == "NonGateway") continue;
      var kind = source.GetValueKind(valueName);
      var value = source.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
      if (value == null) continue;
      dest.SetValue(valueName, value, kind);
    }
  }

  /// <summary>
  /// Copies BaseName into OldBaseName for each managed printer subkey, stored as an expandable
  /// string. Subkeys without a BaseName are skipped, as are those whose OldBaseName already equals
  /// it (case-sensitive comparison). Errors are logged and swallowed.
  /// </summary>
  private void SavePrinterNames()
  {
    Logger.LogInformation("Saving current printer base names before update");
    try
    {
      using var managedPrintersKey = GetManagedPrintersKey(writeable: true);
      if (managedPrintersKey == null) return;
      var subKeys = managedPrintersKey.GetSubKeyNames();
      foreach (var key in subKeys)
      {
        using var subKey = managedPrintersKey.OpenSubKey(key, writable: true);
        var baseName = subKey?.GetValue("BaseName")?.ToString();
        if (baseName == null) continue;

        // subKey cannot be null here, because a null subKey would have made baseName null and hit
        // the continue above.
        var oldName = subKey!.GetValue("OldBaseName")?.ToString();
        if (oldName != null && oldName.Equals(baseName)) continue;

        Logger.WithProperty("baseName", baseName).LogInformation("Saving current printer base name");
        subKey.SetValue("OldBaseName", baseName, RegistryValueKind.ExpandString);
      }
    }
    catch (Exception ex)
    {
      Logger.LogError(ex, "Failed to save current printer names");
    }
  }

  /// <summary>
  /// Deletes the Windows printer first and the registry key second. If the printer deletion fails,
  /// the method returns and the key is left in place.
  /// </summary>
  private void DeletePrinter(RegistryKey managedPrintersKey, string ippUri, string localPrinterName)
  {
    using (Logger
      .WithProperty("localPrinterName", localPrinterName)
      .WithProperty("ippUri", ippUri)
      .BeginScope())
    {
      try
      {
        using var printer = new Printer(localPrinterName, AccessMask.PrinterAllAccess);
        printer.Delete();
        Logger.LogInformation("Printer deleted.");
      }
      catch (Exception ex)
      {
        Logger.LogError(ex, "Failed to delete printer.");
        return;
      }

      try
      {
        // With throwOnMissingSubKey set, an already-missing key is logged as a failure rather than
        // ignored.
        managedPrintersKey.DeleteSubKeyTree(ippUri, throwOnMissingSubKey: true);
        Logger.LogInformation("Printer registry key deleted.");
      }
      catch (Exception ex)
      {
        Logger.LogError(ex, "Failed to delete printer registry key.");
      }
    }
  }

  /// <summary>
  /// OldUri is the existing registry subkey name, NewUri the gateway URI the entry should move to,
  /// and LocalPrinterName the installed printer's base name.
  /// </summary>
  private class GatewayMigrateCandidate
  {
    public string OldUri { get; set; }

    public string NewUri { get; set; }

    public string LocalPrinterName { get; set; }

    public string VpsxPrinterName { get; set; }
  }
}

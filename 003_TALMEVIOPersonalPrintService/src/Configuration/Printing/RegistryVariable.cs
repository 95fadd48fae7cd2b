using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

/// <summary>
/// Reads a job variable from HKEY_LOCAL_MACHINE, falling back to DefaultValue.
/// </summary>
public class RegistryVariable
{
    public string? Name { get; set; }

    /// <summary>
    /// Provide the fully qualified subkey path relative to HKEY_LOCAL_MACHINE.
    /// </summary>
    public string? Key { get; set; }
    public string? ValueName { get; set; }

    public string? DefaultValue { get; set; }

    /// <summary>
    /// Valid string inputs are "32" and "64". In all other cases the current OS architecture will be used.
    /// </summary>
    public string? RegistryView { get; set; }

    [SupportedOSPlatform("windows")]
    public string GetValue(ILogger logger)
    {
        using (logger.WithProperty("registryView", RegistryView)
                   .WithProperty("variableName", Name)
                   .WithProperty("registryKey", Key)
                   .WithProperty("registryValueName", ValueName)
                   .WithProperty("defaultValue", DefaultValue)
                   .BeginScope())
        {
            var val = DefaultValue;

            try
            {
                // Determine the registry view.
                var view = RegistryView switch
                {
                    "64" => Microsoft.Win32.RegistryView.Registry64,
                    "32" => Microsoft.Win32.RegistryView.Registry32,
                    _ => Environment.Is64BitOperatingSystem ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Registry32
                };

                // Open the context key on that view for easier sub-querying.
                var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);

                using (key)
                {
                    // Open the context the key specified in the registry variable configuration.
                    using var sk1 = key.OpenSubKey(Key!);

                    using (sk1)
                    {
                        // OpenSubKey returns null for a missing key, which is logged and leaves
                        // the default.
                        if (sk1 == null)
                            logger.LogError("No such registry key");
                        else
                        {
                            var regValue = sk1.GetValue(ValueName);
                            if (regValue == null)
                                logger.LogError("Registry value not found");
                            else
                            {
                                // Values are converted with ToString whatever their registry type.
                                val = regValue.ToString(); // I think these were already strings, but just to be sure
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to retrieve registry varibable");
            }


            return val!;
        }
    }
}

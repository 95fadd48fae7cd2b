using System.Text.Json;
using TALMEVIO.Cryptography;

using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Models.Print;

using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.IO;

/// <summary>
/// Abstract file system-backed device repository
/// </summary>
public abstract class AbstractManagedPrinterRepository : JsonFileObjectRepository<ManagedPrinter, ManagedPrinterId>
{
    /// <summary>
    /// Supplies the passphrase used for the per-printer secrets, both when encrypting on save and
    /// decrypting on load. It must return the same value for a printer across runs, or saved
    /// secrets can no longer be read.
    /// </summary>
    protected abstract string GetPrinterSecretsKey(ManagedPrinter obj);

    /// <summary>
    /// Initializes a new instance of the repository with specified configuration and dependency injection.
    /// </summary>
    /// <param name="directory">Base directory path where device configuration files will be stored</param>
    /// <param name="logger">Logger instance for recording repository operations and errors</param>
    /// <param name="timeProvider">Time provider for timestamp operations and cache management</param>
    /// <param name="fileExtension">File extension used for device configuration files (default: ".json")</param>
    protected AbstractManagedPrinterRepository(string directory, ILogger logger, TimeProvider timeProvider, string fileExtension = ".json") : base(directory, logger, timeProvider, fileExtension)
    {
    }

    /// <summary>
    /// Serializes the specified managed printer to the provided stream, optionally using custom JSON serialization options.
    /// </summary>
    /// <remarks>If the printer's SNMP configuration is null, the printer is serialized directly. Otherwise,
    /// sensitive SNMP settings are encrypted before serialization and stored in the Secrets property. This method is
    /// typically used when persisting printer data to ensure sensitive information is protected.</remarks>
    /// <param name="stream">The stream to which the managed printer data will be serialized. Must be writable.</param>
    /// <param name="obj">The managed printer object to serialize.</param>
    /// <param name="options">Optional JSON serialization options that control how the object is serialized.</param>
    /// <returns>A task that represents the asynchronous serialization operation.</returns>
    protected override async Task SerializeAsync(Stream stream, ManagedPrinter obj, JsonSerializerOptions options)
    {
        // With no SNMP settings there is nothing to protect, so the object is written as is and no
        // Secrets value is produced.
        if (obj.SnmpConfig is null)
        {
            await base.SerializeAsync(stream, obj, options);
            return;
        }

        // Clone to avoid modifying the original
        var printerToSerialize = obj.Clone();

        // Extract sensitive data
        var secretsData = new ManagedPrinterSecrets
        {
            SnmpConfig = obj.SnmpConfig
        };

        // Remove sensitive data from clone
        printerToSerialize.SnmpConfig = null;

        // Serialize secrets to JSON string
        var secretsJson = JsonSerializer.Serialize(secretsData, options);

        // Encrypt with printer-specific passphrase
        printerToSerialize.Secrets = StringCipher.Protect(secretsJson, GetPrinterSecretsKey(obj));

        // Serialize the encrypted version
        await base.SerializeAsync(stream, printerToSerialize, options);
    }

    /// <summary>
    /// Asynchronously deserializes a managed printer object from the specified stream, decrypting sensitive data if
    /// present.
    /// </summary>
    /// <remarks>If the deserialized printer object contains encrypted secrets, this method decrypts them
    /// using the printer's unique key and populates the SNMP configuration property. After decryption, the encrypted
    /// secrets are set to null.</remarks>
    /// <param name="stream">The input stream containing the serialized managed printer data to deserialize.</param>
    /// <param name="options">The options to control the behavior of the JSON deserialization process.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the deserialized and, if
    /// applicable, decrypted <see cref="ManagedPrinter"/> instance.</returns>
    protected override async Task<ManagedPrinter> DeserializeAsync(Stream stream, JsonSerializerOptions options)
    {
        var printer = await base.DeserializeAsync(stream, options);

        // Check if this printer has encrypted secrets
        if (string.IsNullOrEmpty(printer.Secrets))
        {
            return printer;
        }

        // The key is taken from the deserialized printer, so whatever GetPrinterSecretsKey reads
        // must be stored in plain form outside Secrets.
        var decryptedSecretsJson = StringCipher.Unprotect(printer.Secrets, GetPrinterSecretsKey(printer));

        // A Secrets value that decrypts to the JSON literal null yields a null SnmpConfig here,
        // not an exception.
        var secretsData = JsonSerializer.Deserialize<ManagedPrinterSecrets>(decryptedSecretsJson, options);
        printer.SnmpConfig = secretsData?.SnmpConfig;
        // Secrets is cleared so the object held in cache and handed to callers carries only the
        // plain SnmpConfig; a later save encrypts it again from that.
        printer.Secrets = null; // Clear encrypted version

        return printer;
    }
}

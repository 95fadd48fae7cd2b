using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;

using TALMEVIO.Cryptography;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Security;

using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.IO;

/// <summary>
/// Abstract file system-backed json object repository
/// </summary>
/// <typeparam name="TObject"></typeparam>
/// <typeparam name="TObjectId"></typeparam>
public abstract class JsonFileObjectRepository<TObject, TObjectId> where TObject : class
{
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Cache and read-time maps share one key and one case-insensitive comparer; both must be
    /// updated or removed together, or entries expire wrongly or never.
    /// </summary>
    private readonly ConcurrentDictionary<string, TObject> _cache = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, DateTimeOffset> _lastRead = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// File processing logger
    /// </summary>
    protected readonly ILogger Logger;

    /// <summary>
    /// Initializes a new instance of the printer repository.
    /// </summary>
    /// <param name="directory">Base directory containing printer configuration files</param>
    /// <param name="logger">Logger instance for recording operations and errors</param>
    /// <param name="timeProvider">A time provider for the instance</param>
    /// <param name="fileExtension">File extension for printer configuration files (default: .json)</param>
    protected JsonFileObjectRepository(string directory, ILogger logger, TimeProvider timeProvider, string fileExtension = ".json")
    {
        _timeProvider = timeProvider;
        Logger = logger;
        BaseDirectory = directory;
        FileExtension = fileExtension;
        // Cached objects older than this are reread from disk. A zero value turns caching off, as
        // TryGetFromCache checks for it.
        TimeToCache = TimeSpan.FromMinutes(5);
        JsonSerializerOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            IgnoreReadOnlyProperties = true,
            WriteIndented = true
        };
    }

    /// <summary>
    /// Gets the full path to the directory where device configuration files are stored.
    /// </summary>
    protected string BaseDirectory { get; }

    /// <summary>
    /// Gets the file extension used for device configuration files.
    /// </summary>
    private string FileExtension { get; }

    /// <summary>
    /// Gets the duration for which objects are retained in the in-memory cache.
    /// </summary>
    private TimeSpan TimeToCache { get; }

    /// <summary>
    /// File encryption certificate function
    /// </summary>
    protected Func<Task<System.Security.Cryptography.X509Certificates.X509Certificate2>>? EncryptionCertFunc { get; set; }

    /// <summary>
    /// File decryption error handler
    /// </summary>
    protected Func<TObjectId, string, Exception, Task>? DecryptionErrorFunc { get; set; }

    /// <summary>
    /// Gets the configuration options used for JSON serialization and deserialization of managed printer data. 
    /// </summary>
    private JsonSerializerOptions JsonSerializerOptions { get; }

    /// <summary>
    /// Gets a snapshot of currently cached objects.
    /// </summary>
    /// <returns>A case-insensitive dictionary containing all cached objects keyed by their relative path.</returns>
    protected IDictionary<string, TObject> GetCached()
    {
        // Returns a copy so callers can enumerate without seeing concurrent changes. The objects
        // themselves are the same instances held in the cache.
        return new Dictionary<string, TObject>(_cache, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Gets the relative key used for the cache
    /// </summary>
    /// <param name="id">Printer ID</param>
    /// <returns>Printer relative path</returns>
    protected virtual string GetKeyFromId(TObjectId id)
    {
        return GetRelativePathFromId(id);
    }

    /// <summary>
    /// Retrieves a managed printer with the specified ID, using in-memory cache when available, otherwise loading from
    /// the file system and deserializing its configuration.
    /// </summary>
    /// <remarks>The repository uses a time-based in-memory cache to reduce file system access. If the printer
    /// is not found in cache or has expired, it will be loaded from the file identified by the ID. The returned printer
    /// may be a new instance if loaded from disk.
    /// </remarks>
    /// <param name="id">The unique identifier of the printer to retrieve.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the <see cref="JsonFileObjectRepository{TObject, TObjectId}"/> with the specified ID, or <see
    /// langword="null"/> if no printer with the given ID exists.</returns>
    public virtual async Task<TObject?> GetByIdAsync(TObjectId id)
    {
        // The key is looked up before the relative path is built, so an override of GetKeyFromId
        // may differ from the file path.
        ArgumentNullException.ThrowIfNull(id, nameof(id));

        var key = GetKeyFromId(id);

        // Check cache with timeout
        if (TryGetFromCache(key, out var cachedObject))
        {
            return cachedObject;
        }

        var relativePath = GetRelativePathFromId(id);
        var filePath = Path.Combine(BaseDirectory, relativePath);

        if (!File.Exists(filePath))
        {
            // Falls back to a by-name search when the expected path is missing; the default search
            // never finds anything, so null is returned unless a derived class overrides it.
            if (!TryGetFromDirectory(Path.GetFileName(relativePath), out var foundFile))
            {
                // Return null if file doesn't exist
                return default;
            }

            // The share mode lets a save open the file while it is read, and the read may then see
            // partly written data.
            filePath = foundFile?.FullName ?? filePath;
        }

        // Asynchronously read the file
        await using var sourceStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true);

        TObject printer;
        if (EncryptionCertFunc == null)
        {
            // Unencrypted file
            printer = await DeserializeAsync(sourceStream, JsonSerializerOptions).ConfigureAwait(false);
        }
        else
        {
            // Encrypted file
            var certificate = await EncryptionCertFunc().ConfigureAwait(false);
            await using var ms = new MemoryStream();
            try
            {
                // Decryption writes the whole plain content to memory first, so a failure is
                // caught before any JSON is parsed. The stream is then rewound for the reader.
                await certificate!.DecryptWithAES256HybridAsync(sourceStream, ms).ConfigureAwait(false);
                ms.Seek(0, SeekOrigin.Begin);
            }
            catch (HybridEncryptionException ex)
            {
                Logger?
                    .WithProperty("path", filePath)
                    .WithProperty("errorType", ex.ErrorType)
                    .LogError(ex, "Failed to decrypt file");

                // Close file handle before running handler
                sourceStream.Close();

                // The file handle is already closed so the handler can move or delete the file.
                if (DecryptionErrorFunc != null)
                {
                    await DecryptionErrorFunc(id, filePath, ex).ConfigureAwait(false);
                }

                // A file that cannot be decrypted is reported as missing, and nothing is cached
                // for it.
                return default;
            }

            printer = await DeserializeAsync(ms, JsonSerializerOptions).ConfigureAwait(false);
        }

        Logger?.WithProperty("path", filePath).LogTrace("Retrieved object from disk");
        // Only successful loads are cached; concurrent calls for one key may both read the disk,
        // and the last to finish wins.
        _cache[key] = printer;
        _lastRead[key] = _timeProvider.GetLocalNow();
        return printer;
    }

    /// <summary>
    /// Retrieves all managed printers from the repository.
    /// </summary>
    /// <remarks>The returned collection may be empty if no printers are found. Null entries are excluded from
    /// the result.</remarks>
    /// <returns>A task that represents the asynchronous operation. The task result contains an enumerable collection of <see
    /// cref="JsonFileObjectRepository{TObject, TObjectId}"/>.</returns>
    public async Task<IEnumerable<TObject>> GetAllAsync()
    {
        // Use EnumerateFiles for better memory efficiency with large numbers of files
        var files = Directory.EnumerateFiles(BaseDirectory, $"*{FileExtension}", SearchOption.AllDirectories);

        // All files are loaded in parallel through GetByIdAsync, so each one also fills the cache.
        // A file whose name yields no id is skipped.
        var filePaths = await Task.WhenAll(files.Select(path =>
        {
            var relativePath = Path.GetRelativePath(BaseDirectory, path);
            var id = GetIdFromRelativePath(relativePath);
            if (id == null)
            {
                return Task.FromResult<TObject?>(null);
            }
            return GetByIdAsync(id);
        }));

        // Files that are missing or fail to decrypt come back as null and are dropped.
        return filePaths.Where(obj => obj != null).Select(obj => obj!).ToList();
    }

    /// <summary>
    /// Asynchronously deserializes a managed printer object from the specified stream.
    /// </summary>
    /// <param name="stream">The input stream containing the serialized managed printer data to deserialize.</param>
    /// <param name="options">The options to control the behavior of the JSON deserialization process.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the
    /// deserialized <see cref="JsonFileObjectRepository{TObject, TObjectId}"/> instance.</returns>
    protected virtual async Task<TObject> DeserializeAsync(Stream stream, JsonSerializerOptions options)
    {
        var printer = await JsonSerializer.DeserializeAsync<TObject>(stream, options);
        return printer!;
    }

    /// <summary>
    /// Serializes the specified managed printer to the provided stream, optionally using custom JSON serialization
    /// options.
    /// </summary>
    /// <param name="stream">The stream to which the managed printer data will be serialized. Must be writable.</param>
    /// <param name="obj">The managed printer object to serialize.</param>
    /// <param name="options">Optional JSON serialization options that control how the object is serialized.</param>
    /// <returns>A task that represents the asynchronous serialization operation.</returns>
    protected virtual async Task SerializeAsync(Stream stream, TObject obj, JsonSerializerOptions options)
    {
        await JsonSerializer.SerializeAsync(stream, obj, options);
    }

    public virtual async Task<TObject> AddOrUpdateAsync(TObject obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        var id = this.GetIdFromObject(obj);

        if (id == null)
        {
            throw new ArgumentException("Object must have a valid ID", nameof(obj));
        }

        var key = GetKeyFromId(id);

        // The cache is updated before the write, so readers see the new object even if the save
        // later fails.
        _cache[key] = obj;
        _lastRead[key] = _timeProvider.GetLocalNow();

        var relativePath = GetRelativePathFromId(id);
        var filePath = Path.Combine(BaseDirectory, relativePath);

        string? directoryPath = Path.GetDirectoryName(filePath);
        if (string.IsNullOrWhiteSpace(directoryPath))
        {
            throw new DirectoryNotFoundException("Unable to resolve file path parent directory");
        }

        if (!Directory.Exists(directoryPath))
        {
            // Directory.CreateDirectory will create the full path if it doesn't exist
            Directory.CreateDirectory(directoryPath);
        }

        string backupPath = string.Empty;
        bool exceptionThrown = false;

        try
        {
            // The backup name is cut at the first ".json", wherever it occurs. A path without it
            // gets no backup and so cannot be reverted. For example, "a/p1.json" becomes
            // "a/p1_20240101T120000.json".
            int pos = filePath.IndexOf(".json");
            if (pos != -1 && File.Exists(filePath))
            {
                backupPath = filePath[..pos];
                // Uses the system clock, not the injected time provider, so tests with a fake
                // clock still get real timestamps.
                backupPath = $"{backupPath}_{TimeProvider.System.GetUtcNow():yyyyMMddTHHmmss}.json";
                File.Copy(filePath, backupPath, true);
            }

            // FileMode.Create truncates the file at once; if serialization fails, the file is left
            // empty, and the finally block restores it from the backup.
            await using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096);

            if (EncryptionCertFunc == null)
            {
                // Write the file to disk unencrypted
                await SerializeAsync(fileStream, obj, JsonSerializerOptions);
            }
            else
            {
                // Get the certificate
                var certificate = await EncryptionCertFunc();

                // Asynchronously write the file to disk encrypted
                await using var ms = new MemoryStream();
                // The plain JSON is built fully in memory before encryption starts, so the data
                // written to the file is only ever encrypted.
                await SerializeAsync(ms, obj, JsonSerializerOptions);
                ms.Seek(0, SeekOrigin.Begin);
                await certificate!.EncryptWithAES256HybridAsync(ms, fileStream);
            }
        }
        catch (Exception ex)
        {
            Logger?.WithProperty("path", filePath).LogError(ex, "Error writing JSON object directory");
            exceptionThrown = true;
            throw;
        }
        finally
        {
            try
            {
                // The sharing on save may cause filesystem timeouts or corruption, revert to previous file if available
                var fileInfo = new FileInfo(filePath);
                // Length reads the file as it is now. If no file exists, this throws and is
                // handled below, where the error is passed on only when the save itself succeeded.
                if (exceptionThrown || fileInfo.Length <= 0)
                {
                    if (!string.IsNullOrEmpty(backupPath) && File.Exists(backupPath))
                    {
                        File.Copy(backupPath, filePath, true);
                        Logger?.WithProperty("path", filePath).LogError("Object saved to disk error - file is empty - reverting to previous contents");
                    }
                }
                else
                {
                    Logger?.WithProperty("path", filePath).LogTrace("Object saved to disk");
                }
            }
            catch (Exception ex)
            {
                Logger?.WithProperty("path", filePath).LogError(ex, "Error writing JSON object directory during backup file processing");
                if (!exceptionThrown)
                {
                    // A backup-handling error is passed on only when the save succeeded; otherwise
                    // the original save exception is the one kept.
                    throw;
                }
            }

            try
            {
                if (!string.IsNullOrEmpty(backupPath) && File.Exists(backupPath))
                {
                    // The backup is removed even after a failed save or a restore, so just one
                    // copy remains on disk.
                    File.Delete(backupPath);
                }
            }
            catch (Exception ex)
            {
                Logger?.WithProperty("path", backupPath).LogError(ex, "Failed to delete printer json backup file during update");
            }
        }

        return obj;
    }

    /// <summary>
    /// Deletes the specified object and removes its associated file.
    /// </summary>
    /// <param name="obj">The object to delete. Must have a valid ID and path information.</param>
    /// <param name="retainInCache"></param>
    /// <returns>The deleted object.</returns>
    /// <exception cref="ArgumentException">Thrown when the object has no valid ID or path information.</exception>
    public virtual Task<TObject?> DeleteAsync(TObject obj, bool retainInCache = false)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        var id = this.GetIdFromObject(obj);

        if (id == null)
        {
            throw new ArgumentException("Object must have a valid ID", nameof(obj));
        }

        var key = this.GetKeyFromId(id);

        // retainInCache keeps the object readable from the cache for up to TimeToCache after its
        // file is gone.
        if (!retainInCache)
        {
            _cache.TryRemove(key, out _);
            _lastRead.TryRemove(key, out _);
        }

        var relativePath = GetRelativePathFromId(id);
        var filePath = Path.Combine(BaseDirectory, relativePath);

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        else if (this.TryGetFromDirectory(Path.GetFileName(relativePath), out FileInfo? file))
        {
            file!.Delete();
        }
        else
        {
            // When no file is found, the result is null, though the cache entry has already been
            // removed.
            obj = default!;
        }

        return Task.FromResult<TObject?>(obj);
    }

    private bool TryGetFromCache(string key, out TObject obj)
    {
        // A value found in the cache with no read time, or one that has expired, counts as a miss;
        // stale entries are overwritten on the next load, never removed here.
        if (this.TimeToCache.TotalSeconds != 0 && _cache.TryGetValue(key, out obj!))
        {
            if (_lastRead.TryGetValue(key, out var lastAccessTime) &&
                _timeProvider.GetLocalNow() - lastAccessTime is TimeSpan timeSinceAccess && timeSinceAccess < TimeToCache)
            {
                this.Logger?.WithProperty("key", key).LogTrace("Retrieved object from cache");
                return true;
            }
        }

        obj = default!;
        return false;
    }

    /// <summary>
    /// The default finds nothing; derived classes may search elsewhere for a file with this name.
    /// </summary>
    protected virtual bool TryGetFromDirectory(string filename, out FileInfo? file)
    {
        file = null;
        return false;
    }

    /// <summary>
    /// Returns false instead of throwing so the caller can decide whether to go on; the failure is
    /// logged as critical with the given type.
    /// </summary>
    protected bool CreateBaseDirectory(string type)
    {
        if (Directory.Exists(BaseDirectory))
        {
            return true;
        }

        try
        {
            Directory.CreateDirectory(BaseDirectory);
            return true;
        }
        catch (Exception ex)
        {
            this.Logger?.WithProperty("directory", BaseDirectory).WithProperty("directoryType", type).LogCritical(ex, "Failed to create JSON object directory");
            return false;
        }
    }

    protected abstract TObjectId? GetIdFromRelativePath(string path);

    protected abstract string GetRelativePathFromId(TObjectId id);

    protected abstract TObjectId? GetIdFromObject(TObject obj);
}

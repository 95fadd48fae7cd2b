// ReSharper disable once CheckNamespace

using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Pages;

/// <summary>
/// Provides methods for storing and retrieving string values associated with specific keys during the lifetime of the
/// process.
/// </summary>
/// <remarks>The SessionData class maintains an in-memory key-value store for temporary data sharing across
/// different parts of an application. This is useful for scenarios such as coordinating UI components, handling user
/// flows, or managing state where data is needed only for the duration of a process or request. All data is lost when
/// the application process exits.</remarks>
public static class SessionData
{
    /// <summary>
    /// Stores the specified string value using the provided key for later retrieval.
    /// </summary>
    /// <remarks>If the specified key already exists, its value will be overwritten.</remarks>
    /// <param name="key">The unique identifier used to associate the value to be stored. This key is required to retrieve the value
    /// later and cannot be null.</param>
    /// <param name="value">The string value to store.</param>
    public static void Save(string key, string value)
    {
        // Assigning by index adds the key or replaces its value, so a repeated key never throws.
        // The dictionary has no locking, so concurrent callers are not serialized.
        Values[key] = value;
    }

    /// <summary>
    /// Retrieves the value associated with the specified key from the data store.
    /// </summary>
    /// <param name="key">The key whose associated value is to be retrieved. Cannot be null.</param>
    /// <param name="loadOptions">Determines whether or not to delete the value from the data store once loaded.</param>
    /// <returns>The value associated with the specified key, or null if the key does not exist.</returns>
    public static string? Load(string key, SessionDataLoadOptions loadOptions = SessionDataLoadOptions.DoNotRemoveValue)
    {
        string? result = null;

        // A missing key leaves result null, which is how callers tell "absent" apart from a stored
        // value.
        if (Values.TryGetValue(key, out string? value))
        {
            result = value;
        }

        // Removal happens whether or not the key was present; Clear returns false for a missing
        // key without throwing.
        if (loadOptions == SessionDataLoadOptions.RemoveValue)
        {
            Clear(key);
        }

        return result;
    }

    /// <summary>
    /// Clears the value associated with the specified key from the data store.
    /// </summary>
    /// <param name="key">The key whose associated value is to be cleared from the data store.</param>
    /// <returns>True if the value was successfully cleared; otherwise, false.</returns>
    public static bool Clear(string key)
    {
        return Values.Remove(key);
    }

    /// <summary>
    /// Loads an enum value of type T associated with the specified key, returning a default value if the key is not
    /// found.
    /// </summary>
    /// <remarks>This method is useful for safely retrieving enum values from a key-value data store without
    /// risking exceptions due to missing or invalid data. The method attempts to parse the value as the specified enum
    /// type; if parsing fails, the default value is returned.</remarks>
    /// <typeparam name="T">The enum type to which the associated value will be converted. Must be a value type (struct).</typeparam>
    /// <param name="key">The key identifying the data to load. Cannot be null.</param>
    /// <param name="defaultValue">The value to return if the key does not exist in the data store or if the associated value cannot be converted to
    /// type T.</param>
    /// <param name="loadOptions">Determines whether or not to delete the value from the data store once loaded.</param>
    /// <returns>An enum value of type T associated with the specified key if found and convertible; otherwise, the specified
    /// default value.</returns>
    public static T LoadEnum<T>(string key, T defaultValue, SessionDataLoadOptions loadOptions = SessionDataLoadOptions.DoNotRemoveValue)
        where T : struct
    {
        // Any remove option is applied here before parsing, so the stored value is removed even
        // when it cannot be parsed as T.
        string? jsonValue = Load(key, loadOptions);

        // The parse result is ignored; the extension is relied on to put defaultValue into value
        // when the text is null or does not parse.
        jsonValue.TryParseWithDefault(defaultValue, out T value);

        return value;
    }

    /// <summary>
    /// Being static, this store is shared across the whole process and every caller, not kept per
    /// user or per request.
    /// </summary>
    private static readonly Dictionary<string, string> Values = [];
}

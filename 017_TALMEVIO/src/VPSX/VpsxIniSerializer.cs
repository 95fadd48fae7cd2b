using System.Reflection;
using System.Text;
using TALMEVIO.Extensions;

namespace TALMEVIO.VPSX;

/// <summary>
/// Provides serialization and deserialization functionality for VPSX "INI" files (AIF/OIF).
/// </summary>
/// <typeparam name="TObject">The type to deserialize into.</typeparam>
public class VpsxIniSerializer<TObject> where TObject : new()
{
    private readonly IReadOnlyDictionary<string, PropertyInfo> _objectProperties;

    /// <summary>
    /// Gets or sets the default text encoding used when a stream/path is provided
    /// without explicit encoding. VpsxIni files are typically UTF-8.
    /// </summary>
    public Encoding DefaultEncoding { get; set; } = Encoding.UTF8;

    /// <summary>
    /// Gets or sets the buffer size used when reading from streams/files.
    /// </summary>
    public int DefaultBufferSize { get; set; } = 16384;

    /// <summary>
    /// Initializes a new instance of the <see cref="VpsxIniSerializer{TObject}"/> class.
    /// </summary>
    public VpsxIniSerializer()
    {
        // The property map is built once per serializer. The same map decides which keys are read
        // and which properties are written.
        this._objectProperties = typeof(TObject).GetPropertyDictionary();
    }

    /// <summary>
    /// Reads a VPSX INI file and converts it to an object asynchronously.
    /// </summary>
    /// <param name="iniPath">The path to the INI file.</param>
    /// <returns>Task with object instance representing the INI contents.</returns>
    public async Task<TObject> DeserializeAsync(string iniPath)
    {
        ArgumentNullException.ThrowIfNull(iniPath);

        // The path overload detects a byte order mark and otherwise reads DefaultEncoding,
        // the same encoding the path overloads use for writing.
        using var reader = new StreamReader(iniPath, this.DefaultEncoding);
        return await this.DeserializeAsync(reader);
    }

    /// <summary>
    /// Reads a VPSX INI from a stream and converts it to an object asynchronously.
    /// </summary>
    /// <param name="source">The readable stream containing the INI.</param>
    /// <param name="encoding">Optional encoding. Defaults to <see cref="DefaultEncoding"/>.</param>
    /// <returns>Task with object instance representing the INI contents.</returns>
    public async Task<TObject> DeserializeAsync(Stream source, Encoding? encoding = null)
    {
        ArgumentNullException.ThrowIfNull(source);

        // BOM detection is turned off, so the given or default encoding is always applied.
        // leaveOpen keeps the caller's stream usable after the reader is disposed.
        using var reader = new StreamReader(
            source,
            encoding ?? this.DefaultEncoding,
            detectEncodingFromByteOrderMarks: false,
            bufferSize: this.DefaultBufferSize,
            leaveOpen: true
        );
        return await this.DeserializeAsync(reader);
    }

    /// <summary>
    /// Reads a VPSX INI from a <see cref="StreamReader"/> and converts it to an object asynchronously.
    /// </summary>
    /// <param name="reader">The reader positioned at the start of the INI content.</param>
    /// <returns>Task with object instance representing the INI contents.</returns>
    public async Task<TObject> DeserializeAsync(StreamReader reader)
    {
        ArgumentNullException.ThrowIfNull(reader);

        var obj = new TObject();
        string? line;

        // Every line is handled on its own. Unknown keys, comments and lines without '=' are
        // skipped silently. When a key appears more than once, the last occurrence wins.
        while ((line = await reader.ReadLineAsync()) != null)
        {
            this.SetVpsxObjectPropertyFromIniLine(obj, line);
        }

        return obj;
    }

    /// <summary>
    /// Reads a VPSX INI file and converts it to an object synchronously.
    /// </summary>
    /// <param name="iniPath">The path to the INI file.</param>
    /// <returns>Object instance representing the INI contents.</returns>
    public TObject Deserialize(string iniPath)
    {
        ArgumentNullException.ThrowIfNull(iniPath);
        using var reader = new StreamReader(iniPath, this.DefaultEncoding);
        return this.Deserialize(reader);
    }

    /// <summary>
    /// Reads a VPSX INI from a stream and converts it to an object synchronously.
    /// </summary>
    /// <param name="source">The readable stream containing the INI.</param>
    /// <param name="encoding">Optional encoding. Defaults to <see cref="DefaultEncoding"/>.</param>
    /// <returns>Object instance representing the INI contents.</returns>
    public TObject Deserialize(Stream source, Encoding? encoding = null)
    {
        ArgumentNullException.ThrowIfNull(source);

        using var reader = new StreamReader(
            source,
            encoding ?? this.DefaultEncoding,
            detectEncodingFromByteOrderMarks: false,
            bufferSize: this.DefaultBufferSize,
            leaveOpen: true
        );
        return this.Deserialize(reader);
    }

    /// <summary>
    /// Reads a VPSX INI from a <see cref="StreamReader"/> and converts it to an object synchronously.
    /// </summary>
    /// <param name="reader">The reader positioned at the start of the INI content.</param>
    /// <returns>Object instance representing the INI contents.</returns>
    public TObject Deserialize(StreamReader reader)
    {
        ArgumentNullException.ThrowIfNull(reader);

        var obj = new TObject();
        string? line;

        while ((line = reader.ReadLine()) != null)
        {
            this.SetVpsxObjectPropertyFromIniLine(obj, line);
        }

        return obj;
    }

    /// <summary>
    /// Serializes an object to a VPSX INI file asynchronously.
    /// </summary>
    /// <param name="iniPath">The file system path where the INI file will be written.</param>
    /// <param name="obj">The object to serialize.</param>
    /// <returns>A task representing the asynchronous serialization operation.</returns>
    public async Task SerializeAsync(string iniPath, TObject obj)
    {
        ArgumentNullException.ThrowIfNull(iniPath);
        ArgumentNullException.ThrowIfNull(obj);

        // The file is overwritten rather than appended to, and it is written in DefaultEncoding.
        using var writer = new StreamWriter(iniPath, false, this.DefaultEncoding);
        await this.SerializeAsync(writer, obj);
    }

    /// <summary>
    /// Serializes an object to a VPSX INI stream asynchronously.
    /// </summary>
    /// <param name="stream">The stream to write the INI data to.</param>
    /// <param name="obj">The object to serialize.</param>
    /// <param name="encoding">The character encoding to use. If null, defaults to <see cref="DefaultEncoding"/>.</param>
    /// <returns>A task representing the asynchronous serialization operation.</returns>
    public async Task SerializeAsync(Stream stream, TObject obj, Encoding? encoding = null)
    {
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(obj);

        using var writer = new StreamWriter(
            stream,
            encoding ?? this.DefaultEncoding,
            this.DefaultBufferSize,
            leaveOpen: true
        );
        await this.SerializeAsync(writer, obj);
    }

    /// <summary>
    /// Serializes an object to a VPSX INI writer asynchronously.
    /// </summary>
    /// <param name="writer">The stream writer to write the INI data to.</param>
    /// <param name="obj">The object to serialize.</param>
    /// <returns>A task representing the asynchronous serialization operation.</returns>
    public async Task SerializeAsync(StreamWriter writer, TObject obj)
    {
        // Properties are written in the map's enumeration order, one "Name = value" line each,
        // with no section headers.
        foreach (var property in this._objectProperties.Values)
        {
            var value = GetVpsxPropertyAsString(obj, property);
            await writer.WriteLineAsync($"{property.Name} = {value}");
        }
    }

    /// <summary>
    /// Serializes an object to a VPSX INI file path.
    /// </summary>
    /// <param name="iniPath">The file system path where the INI file will be written.</param>
    /// <param name="obj">The object to serialize.</param>
    public void Serialize(string iniPath, TObject obj)
    {
        ArgumentNullException.ThrowIfNull(iniPath);
        ArgumentNullException.ThrowIfNull(obj);

        using var writer = new StreamWriter(iniPath, false, this.DefaultEncoding);
        this.Serialize(writer, obj);
    }

    /// <summary>
    /// Serializes an object to a VPSX INI stream.
    /// </summary>
    /// <param name="stream">The stream to write the INI data to.</param>
    /// <param name="obj">The object to serialize.</param>
    /// <param name="encoding">The character encoding to use. If null, defaults to <see cref="DefaultEncoding"/>.</param>
    public void Serialize(Stream stream, TObject obj, Encoding? encoding = null)
    {
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(obj);

        using var writer = new StreamWriter(
            stream,
            encoding ?? this.DefaultEncoding,
            this.DefaultBufferSize,
            leaveOpen: true
        );
        this.Serialize(writer, obj);
    }

    /// <summary>
    /// Serializes an object to a VPSX INI writer.
    /// </summary>
    /// <param name="writer">The stream writer to write the INI data to.</param>
    /// <param name="obj">The object to serialize.</param>
    public void Serialize(StreamWriter writer, TObject obj)
    {
        foreach (var property in this._objectProperties.Values)
        {
            var value = GetVpsxPropertyAsString(obj, property);
            writer.WriteLine($"{property.Name} = {value}");
        }
    }

    private void SetVpsxObjectPropertyFromIniLine(TObject obj, string line)
    {
        // Lines starting with '*', an apostrophe or '#' are comments. Empty lines get past this
        // test but are then dropped because they contain no '='.
        if (!(line.Length > 0 && (line[0] == '*' || line[0] == '\'' || line[0] == '#')))
        {
            var separatorIndex = line.IndexOf('=');
            // The index must be greater than zero. A line starting with '=' has no key and is
            // ignored.
            if (separatorIndex > 0)
            {
                var attribName = line[..separatorIndex].Trim();

                if (this._objectProperties.TryGetValue(attribName, out var property) == true)
                {
                    // Only the first '=' splits the line, so a value may contain further '='
                    // characters. For example, "UData1 = a=b" stores "a=b". A trailing '=' gives
                    // an empty value.
                    string value =
                        separatorIndex + 1 < line.Length
                            ? line[(separatorIndex + 1) ..].Trim()
                            : string.Empty;
                    SetVpsxPropertyFromString(property, obj, value);
                }
            }
        }
    }

    private static void SetVpsxPropertyFromString(
        PropertyInfo property,
        TObject obj,
        string value
    )
    {
        ArgumentNullException.ThrowIfNull(property);

        // Any value other than Y or YES, ignoring case, sets the property to false. That includes
        // empty text, "true" and "1".
        if (property.PropertyType.IsAssignableFrom(typeof(bool)))
        {
            property.SetValue(
                obj,
                "Y".Equals(value, StringComparison.OrdinalIgnoreCase)
                    || "YES".Equals(value, StringComparison.OrdinalIgnoreCase)
            );
        }
        else if (property.PropertyType.IsAssignableFrom(typeof(int)))
        {
            // An unparsable value is stored as 0 because the parse result is ignored. For example,
            // "abc" and empty text both become 0.
            int.TryParse(value, out int intValue);
            property.SetValue(obj, intValue);
        }
        else
        {
            property.SetValue(obj, value);
        }
    }

    private static string GetVpsxPropertyAsString(TObject obj, PropertyInfo property)
    {
        if (property.PropertyType.IsAssignableFrom(typeof(bool)))
        {
            // Flags are written as Y or N, which the reader above turns back into the same bool. A
            // null value is written as N.
            return (bool)(property.GetValue(obj) ?? false) ? "Y" : "N";
        }
        else
        {
            // A null value is written as empty text. On reading, that comes back as an empty
            // string, or as 0 for ints.
            return property.GetValue(obj)?.ToString() ?? string.Empty;
        }
    }
}

/*
 * Persists changes to one bound options section in a JSON file. It reads the file, finds the
 * section by its colon-separated path, applies the caller's changes to a deserialized copy and
 * writes the whole document back, wrapped in optional header and footer text. Reads come from the
 * options monitor, so a written change shows only after configuration reloads.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace TALMEVIO.Configuration;

[CLSCompliant(false)]
public class WritableOptions<T> : IWritableOptions<T> where T : class, new()
{
    private readonly string _file;
    private readonly string? _fileFooter;
    private readonly string? _fileHeader;
    private readonly IOptionsMonitor<T> _options;
    private readonly IConfigurationSection _section;

    public WritableOptions(
        IOptionsMonitor<T> options,
        IConfigurationSection section,
        string file,
        string? fileHeader = null,
        string? fileFooter = null)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _section = section ?? throw new ArgumentNullException(nameof(section));
        _file = file ?? throw new ArgumentNullException(nameof(file));
        _fileHeader = fileHeader;
        _fileFooter = fileFooter;
    }

    public T Value => _options.CurrentValue;

    public T Get(string? name)
    {
        return _options.Get(name);
    }

    public void Update(Action<T> applyChanges)
    {
        // A missing file starts as an empty object, and the section path is then created when
        // written.
        var jObject = File.Exists(_file)
             ? JsonConvert.DeserializeObject<JObject>(File.ReadAllText(_file))
             : new JObject();


        var sectionPaths = _section.Path.Split(':');

        var jItem = jObject;

        // Drill the configuration item
        foreach (var node in sectionPaths)
        {
            jItem = (JObject?)jItem![node];

            if (jItem == null)
            {
                break;
            }
        }

        // When the section is absent from the file, the current bound value (or a new T) is edited
        // instead, so values from other sources end up written into this file.
        var configItem = jItem == null
                ? (Value ?? new T())
                : (JsonConvert.DeserializeObject<T>(jItem.ToString()));

        applyChanges(configItem!);

        jItem = jObject;

        // Creates intermediate objects for every path segment except the last; for example, path
        // A:B:C ensures A and A:B exist, then C receives the serialized item.
        foreach (var node in sectionPaths.Take(sectionPaths.Length - 1))
        {
            var subJItem = (JObject?)jItem![node];

            if (subJItem == null)
            {
                jItem[node] = subJItem = new JObject();
            }

            jItem = subJItem;
        }

        jItem![_section.Key!] = JObject.FromObject(configItem!);
        var output = new StringBuilder();

        if (!string.IsNullOrEmpty(_fileHeader))
        {
            output.Append(_fileHeader);
        }

        output.Append(
            JsonConvert.SerializeObject(
                jObject,
                Formatting.Indented));

        if (!string.IsNullOrEmpty(_fileFooter))
        {
            output.Append(_fileFooter);
        }

        File.WriteAllText(_file, output.ToString());
    }
}

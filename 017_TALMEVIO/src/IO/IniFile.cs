using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TALMEVIO.IO;

/// <summary>
///     Class to hold values from an INI file that is parsed using the Parse()
///     method. The Open() method automatically calls Parse() to handle opening
///     the file for you.
/// </summary>
public class IniFile
{
    /// <summary>
    ///     Handles non-section keys.
    /// </summary>
    public Dictionary<string, string> _globalValues;

    /// <summary>
    ///     List of keys by section.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> _values;

    /// <summary>
    ///     Gets or sets whether the config file is case sensitive for
    ///     Section,Key values.
    /// </summary>
    public bool CaseSensitive
    {
        get;
        set;
    }

    /// <summary>
    ///     Gets or sets the characters that can be used to signify a comment
    ///     in an INI file.
    /// </summary>
    public string CommentCharacters
    {
        get;
        set;
    }

    /// <summary>
    ///     Gets or sets the character that will be used when splitting
    ///     name-value pairs.
    /// </summary>
    public char NameValueDelimiter
    {
        get;
        set;
    }

    /// <summary>
    ///     Initializes a new instance of the IniFile class.
    /// </summary>
    public IniFile()
    {
        // setup defaults
        CaseSensitive = false;
        // Any one of these characters as the first non-blank character marks the whole line as a
        // comment; text after a value on the same line is not treated as a comment.
        CommentCharacters = "*#;";
        NameValueDelimiter = '=';

        // setup the variables
        _globalValues = new();
        _values = new();
    }

    /// <summary>
    ///     Gets the proper case-adjusted version of the given string.
    /// </summary>
    public string GetKey(string name_)
    {
        if (name_ == null)
        {
            return null;
        }

        if (!CaseSensitive)
        {
            // Keys are folded with ToUpper, so "Name" and "NAME" share one entry when
            // CaseSensitive is false; changing this setting after parsing leaves stored keys in
            // their old form.
            return name_.ToUpper();
        }

        return name_;
    }

    /// <summary>
    ///     Parses the given config file for properties.
    /// </summary>
    public void Parse(string filePath_)
    {
        // The stream and reader are disposed on return, so the file is closed even when parsing
        // throws.
        using var stream = File.OpenRead(filePath_);
        using var reader = new StreamReader(stream);
        Parse(reader);
    }

    /// <summary>
    ///     Parses the file or text using the given StreamReader. This will
    ///     close the reader when it is finished.
    /// </summary>
    public void Parse(TextReader reader_)
    {
        // setup the parse context
        var context = new IniFileParseContext();

        // read each line and process values
        string line = null;
        // Each call starts a fresh context with no section, so parsing a second source adds to or
        // overwrites existing values rather than clearing them.
        while ((line = reader_.ReadLine()) != null)
        {
            ParseLine(context, line);
        }
    }

    /// <summary>
    ///     Parses the file or text using the given StreamReader. This will
    ///     close the reader when it is finished.
    /// </summary>
    public async Task ParseAsync(TextReader reader)
    {
        // setup the parse context
        var context = new IniFileParseContext();

        // read each line and process values
        string line = null;
        // Only the reads are asynchronous; every line is still handled synchronously by the same
        // ParseLine used by Parse.
        while ((line = await reader.ReadLineAsync()) != null)
        {
            ParseLine(context, line);
        }
    }

    /// <summary>
    ///     Parses the given line.
    /// </summary>
    private void ParseLine(IniFileParseContext context, string line)
    {
        // trim the fat
        line = line.Trim().TrimEnd('\0');

        // check if it's a blank line
        if (line.Length == 0)
        {
            return;
        }

        // comment?
        if (CommentCharacters.Contains(line[0]))
        {
            return;
        }

        // is section name?
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
            // change the section
            context.Section = line
                    .Substring(1)
                    .TrimEnd("]".ToCharArray());

            // verify it's not empty
            if (string.IsNullOrWhiteSpace(context.Section))
            {
                throw new IOException(
                    $"Empty INI section names are not allowed - See line #{context.LineNum}");
            }

            // create the key list if it does not exist
            _values.TryAdd(GetKey(context.Section), new());
            return;
        }

        // split name/value
        var parts = line.Split(new[] {NameValueDelimiter}, 2);
        if (parts.Length == 2)
        {
            // store
            var name = GetKey(parts[0].Trim());
            var value = parts[1].Trim();

            // global value?
            if (context.Section == null)
            {
                // A later duplicate key silently overwrites the earlier value.
                _globalValues[name] = value;
            }
            else
            {
                _values[GetKey(context.Section)][name] = value;
            }
        }
        else
        {
            // LineNum is only incremented at the end for key/value lines, so blank, comment and
            // section lines are not counted and the reported number can be lower than the real
            // line.
            throw new IOException(
                $"Invalid entry on line #{context.LineNum} - Must either be a blank line, comment, or in key = value form.");
        }

        // next line!
        context.LineNum += 1;
    }

    /// <summary>
    ///     Writes to an INI file.
    /// </summary>
    public void Write(TextWriter writer_)
    {
        // write the global values
        foreach (var kv in _globalValues)
        {
            // Spaces are placed around the delimiter; ParseLine trims both sides, so the output
            // reads back to the same keys and values.
            writer_.WriteLine($"{kv.Key} {NameValueDelimiter} {kv.Value}");
        }

        // write the sections
        foreach (var section in _values)
        {
            // Sections are written after all globals because a global key written after a header
            // would be read back as belonging to that section.
            writer_.WriteLine("[" + section.Key + "]");
            foreach (var kv in section.Value)
            {
                writer_.WriteLine($"{kv.Key} {NameValueDelimiter} {kv.Value}");
            }
        }
    }

    /// <summary>
    ///     Writes to an INI file.
    /// </summary>
    public async Task WriteAsync(TextWriter writer)
    {
        // write the global values
        foreach (var kv in _globalValues)
        {
            await writer.WriteLineAsync($"{kv.Key} {NameValueDelimiter} {kv.Value}");
        }

        // write the sections
        foreach (var section in _values)
        {
            await writer.WriteLineAsync("[" + section.Key + "]");
            foreach (var kv in section.Value)
            {
                await writer.WriteLineAsync($"{kv.Key} {NameValueDelimiter} {kv.Value}");
            }
        }
    }

    /// <summary>
    ///     Gets a list of sections.
    /// </summary>
    public IEnumerable<string> GetSectionNames()
    {
        // Dictionary keys are already unique, so Distinct does not change the result.
        return _values
            .Keys
            .Distinct();
    }

    /// <summary>
    ///     Checks if the given key exists in the global values.
    /// </summary>
    public bool HasGlobalKey(string key_)
    {
        return _globalValues.ContainsKey(
                GetKey(key_));
    }

    /// <summary>
    ///     Checks if the given section exists.
    /// </summary>
    public bool HasSection(string section_)
    {
        return _values.ContainsKey(
                GetKey(section_));
    }

    /// <summary>
    ///     Checks if the given key exists in the given section.
    /// </summary>
    public bool HasSectionKey(string section_, string key_)
    {
        // A missing section returns false rather than throwing.
        return _values.TryGetValue(GetKey(section_), out var values) &&
               values.ContainsKey(GetKey(key_));
    }

    /// <summary>
    ///     Gets a copy of all of the global values.
    /// </summary>
    public Dictionary<string, string> GetGlobalValues()
    {
        // A shallow copy, so changes by the caller do not affect this instance.
        return new(_globalValues);
    }

    /// <summary>
    ///     Gets all of the values for the given section.
    /// </summary>
    public Dictionary<string, string> GetSectionValues(string section_)
    {
        if (string.IsNullOrWhiteSpace(section_))
        {
            throw new ArgumentException(
                "Section name cannot be null or empty!",
                nameof(section_));
        }

        if (_values.TryGetValue(GetKey(section_), out var dictionary))
        {
            return new(dictionary);
        }

        // An unknown section yields an empty dictionary rather than null, while a blank name
        // throws.
        return new();
    }

    /// <summary>
    ///     Attempts to get a string from the global values.
    /// </summary>
    public bool TryGetGlobalString(string property_, out string result_)
    {
        return TryGetString(_globalValues, property_, out result_);
    }

    /// <summary>
    ///     Attempts to get a bool from the global values.
    /// </summary>
    public bool TryGetGlobalBool(string property_, out bool result_)
    {
        return TryGetBool(_globalValues, property_, out result_);
    }

    /// <summary>
    ///     Attempts to get an int from the global scope.
    /// </summary>
    public bool TryGetGlobalInt(string property_, out int result_)
    {
        return TryGetInt(_globalValues, property_, out result_);
    }

    /// <summary>
    ///     Attempts to get the string value of a property from the given
    ///     section.
    /// </summary>
    public bool TryGetString(string section_, string property_, out string result_)
    {
        // A blank or unknown section returns false with a null result instead of throwing, so
        // callers can use this without first calling HasSection.
        if (string.IsNullOrWhiteSpace(section_) ||
            !_values.ContainsKey(GetKey(section_)))
        {
            result_ = null;
            return false;
        }

        return TryGetString(
            _values[GetKey(section_)],
            property_,
            out result_);
    }

    /// <summary>
    ///     Attempts to get the bool value of a property from the given
    ///     section.
    /// </summary>
    public bool TryGetBool(string section_, string property_, out bool result_)
    {
        if (string.IsNullOrWhiteSpace(section_) ||
            !_values.ContainsKey(GetKey(section_)))
        {
            result_ = false;
            return false;
        }

        return TryGetBool(
            _values[GetKey(section_)],
            property_,
            out result_);
    }

    /// <summary>
    ///     Attempts to get the int value of a property from the given
    ///     section.
    /// </summary>
    public bool TryGetInt(string section_, string property_, out int result_)
    {
        if (string.IsNullOrWhiteSpace(section_) ||
            !_values.ContainsKey(GetKey(section_)))
        {
            result_ = 0;
            return false;
        }

        return TryGetInt(
            _values[GetKey(section_)],
            property_,
            out result_);
    }

    /// <summary>
    ///     Sets the value for a global property.
    /// </summary>
    public void SetGlobalValue(string property_, string value_)
    {
        // check
        if (string.IsNullOrWhiteSpace(property_))
        {
            throw new ArgumentException(
                "Property name cannot be null or empty",
                nameof(property_));
        }

        // story it
        _globalValues[GetKey(property_)] = value_;
    }

    /// <summary>
    ///     Sets the value for a property in a section. Silently creates the
    ///     section if it does not already exist.
    /// </summary>
    public void SetSectionValue(string section_, string property_, string value_)
    {
        // check
        if (string.IsNullOrWhiteSpace(section_))
        {
            throw new ArgumentException(
                "Section name cannot be null or empty",
                nameof(section_));
        }

        if (string.IsNullOrWhiteSpace(property_))
        {
            throw new ArgumentException(
                "Property name cannot be null or empty",
                nameof(property_));
        }

        // get or create the dictionary
        section_ = GetKey(section_);
        property_ = GetKey(property_);
        // Like ParseLine, this keeps an existing section's dictionary and adds to it.
        if (!_values.TryGetValue(section_, out var dictionary))
        {
            dictionary = new();
            _values[section_] = dictionary;
        }

        // save the property
        dictionary[property_] = value_;
    }

    /// <summary>
    ///     Does the dirty work of TryGetString.
    /// </summary>
    private bool TryGetString(
        Dictionary<string, string> dictionary_,
        string property_,
        out string result_)
    {
        result_ = null;

        // A null or empty name is reported as not found; GetKey would return null, and TryGetValue
        // throws on a null key.
        if (string.IsNullOrEmpty(property_))
        {
            return false;
        }

        return dictionary_.TryGetValue(
            GetKey(property_),
            out result_);
    }

    /// <summary>
    ///     Does the dirty work of bool string.
    /// </summary>
    private bool TryGetBool(
        Dictionary<string, string> dictionary_,
        string property_,
        out bool result_)
    {
        result_ = false;

        // get the property
        if (!TryGetString(dictionary_, property_, out var value))
        {
            return false;
        }

        // parse
        return bool.TryParse(value, out result_);
    }

    /// <summary>
    ///     Does the dirty work of int string.
    /// </summary>
    private bool TryGetInt(
        Dictionary<string, string> dictionary_,
        string property_,
        out int result_)
    {
        result_ = 0;

        // get the property
        if (!TryGetString(dictionary_, property_, out var value))
        {
            return false;
        }

        // parse
        return int.TryParse(value, out result_);
    }

    /// <summary>
    ///     Used during parsing of a file.
    /// </summary>
    private sealed class IniFileParseContext
    {
        /// <summary>
        ///     The current section we're in.
        /// </summary>
        public string Section;

        /// <summary>
        ///     The current line number.
        /// </summary>
        public int LineNum = 1;
    }
}

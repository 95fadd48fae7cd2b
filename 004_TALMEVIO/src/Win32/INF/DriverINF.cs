using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Win32.INF;

/// <summary>
/// Driver information file
/// </summary>
public class DriverINF : IDisposable
{
    private InfFile _infFile;
    private IReadOnlyList<Manufacturer> _manufacturers;
    private IReadOnlyList<CultureInfo> _cultures;
    private const string StringsSectionPrefix = "strings.";

    # region constructor

    /// <summary>
    /// Create a new <see cref="DriverINF"/> instance.
    /// </summary>
    /// <param name="path">Path to the *.inf file.</param>
    /// <param name="infClass">Value for the Class key of the inf file (defaults to printer)</param>
    public DriverINF(string path, string infClass = "Printer")
    {
        if (string.IsNullOrEmpty(path))
            throw new ArgumentException("path cannot be null or empty");

        Path = path;
        _infFile = new InfFile(Path, infClass);
    }

    #endregion

    /// <summary>
    /// The full path to the driver INF file.
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// All cultures for which this driver package contains a strings section.
    /// </summary>
    public IReadOnlyList<CultureInfo> Cultures
    {
        get
        {
            if (_cultures == null)
            {
                // Only checked when the value is not yet cached, so a list read before disposal is
                // still returned afterwards.
                ObjectDisposedException.ThrowIf(_infFile == null, this);
                _cultures = GetCulturesInternal();
            }
            return _cultures;
        }
    }

    /// <summary>
    /// All <see cref="Manufacturer"/> objects in this driver package.
    /// </summary>
    public IReadOnlyList<Manufacturer> Manufacturers
    {
        get
        {
            if (_manufacturers == null)
            {
                ObjectDisposedException.ThrowIf(_infFile == null, this);
                ManufacturerSection manufacturerSection = new(_infFile);
                _manufacturers = manufacturerSection.Manufacturers;
            }
            return _manufacturers;
        }
    }

    private List<CultureInfo> GetCulturesInternal()
    {
        // Section names are compared case-insensitively; the text after the "strings." prefix is
        // parsed as a hexadecimal LCID, e.g. "strings.0407" gives LCID 0x0407.
        return _infFile.GetSections().Where(s => s.ToLowerInvariant().StartsWith(StringsSectionPrefix))
            .Select(s => s.Substring(StringsSectionPrefix.Length))
            .Select(idStr => ParseCultureInfoFromIdString(idStr))
            .Where(c => c != null)
            .OrderBy(c => c.LCID)
            .ToList();
    }

    private static CultureInfo ParseCultureInfoFromIdString(string idStr)
    {
        CultureInfo result;
        // Suffixes that are not hexadecimal, or that parse to an LCID the runtime rejects, give
        // null and are filtered out by the caller.
        if (int.TryParse(idStr, NumberStyles.HexNumber, null, out int lcid))
        {
            try
            {
                result = new(lcid);
            }
            catch (Exception)
            {
                result = null;
            }
        }
        else
            return null;

        return result;
    }

    #region IDisposable

    private bool _disposedValue;

    /// <summary>
    /// dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                _infFile.Dispose();
            }

            // Cleared even when called from a finalizer path, so the lazy properties throw
            // ObjectDisposedException afterwards.
            _infFile = null;
            _disposedValue = true;
        }
    }

    /// <summary>
    /// dispose
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
    }

    #endregion
}

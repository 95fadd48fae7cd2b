using System.Collections;
using System.Text;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32.INF;

public class InfFile : IDisposable
{
    public string Path { get; private set; } = string.Empty;

    private SafeInfHandle? _handle;
    internal StringBuilder _buffer;

    public InfFile(string path, string infClass)
    {
        // Path is assigned before validation, so it holds the given value even when the
        // constructor throws.
        Path = path;

        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException("path cannot be null or empty");
        }
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("INF file does not exist.", path);
        }

        uint errLine;
        // Both the older NT style and the Windows 4 style are accepted. infClass is passed through
        // as the class the file must match.
        _handle = UnsafeNativeMethods.SetupOpenInfFile(path, infClass, (uint)(INFSTYLE.INF_STYLE_OLDNT | INFSTYLE.INF_STYLE_WIN4), out errLine);

        if (_handle.IsInvalid)
        {
            throw new Win32InfException($"Failed to open INF file: {path}");
        }

        // One 4096-character buffer is reused by every call on this file; InfLine can reach it
        // because it is internal.
        _buffer = new StringBuilder(4096);
    }

    /// <summary>
    /// Returns the list of INF sections. Empty sections are not returned as they don't contain any data.
    /// </summary>
    public IEnumerable<string> GetSections()
    {
        // This is an iterator, so this check and the first native call run only when enumeration
        // begins, not when GetSections is called.
        ObjectDisposedException.ThrowIf(_handle == null, this);

        uint index = 0;
        uint required = 0;

        while (UnsafeNativeMethods.SetupEnumInfSections(_handle, index++, _buffer, (uint)_buffer.Capacity, out required))
        {
            // ToString copies the text out before the next index overwrites the buffer.
            yield return _buffer.ToString();
        }

        // NoMoreItems is the normal end of the sections. Any other error throws after the sections
        // already yielded.
        if (!WindowsErrorCode.NoMoreItems.WasLastError())
        {

            throw new Win32InfException($"Error retrieving INF section names from {Path}");
        }
    }

    /// <summary>
    /// Finds the first line in the section, optionally specifying a key
    /// </summary>
    public InfLine? FindFirstLine(string section_, string? key_ = null)
    {
        ObjectDisposedException.ThrowIf(_handle == null, this);

        INFCONTEXT ctx = new ();
        // A null key finds the first line of the section. A missing section or key returns null
        // instead of throwing.
        if (UnsafeNativeMethods.SetupFindFirstLine(_handle, section_, key_, ref ctx))
        {
            return new InfLine(this, ctx, section_);
        }
        else
        {
            return null;
        }
    }

    // To detect redundant calls
    private bool _disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (_handle != null && !_handle.IsClosed)
            {
                _handle.Close();
                // Nulling the handle makes later calls throw ObjectDisposedException.
                _handle = null;
            }
            _disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    ~InfFile()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(false);
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

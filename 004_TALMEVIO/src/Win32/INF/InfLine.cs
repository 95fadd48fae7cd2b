using System.Collections.Generic;
using System.Text;

namespace TALMEVIO.Win32.INF;

/// <summary>
/// Represents an inf file line
/// </summary>
public class InfLine
{
    private INFCONTEXT _context;

    /// <summary>
    /// the original inf file
    /// </summary>
    public InfFile File { get; private set; }
    /// <summary>
    /// The inf file section this line belongs to
    /// </summary>
    public string Section { get; private set; }

    internal InfLine(InfFile file_, INFCONTEXT context_, string section_)
    {
        File = file_;
        _context = context_;
        Section = section_;
    }

    /// <summary>
    /// Determines the total number of units on a specified line in an INF file.
    /// </summary>
    /// <returns>field count</returns>
    public uint GetFieldCount()
    {
        return UnsafeNativeMethods.SetupGetFieldCount(ref _context);
    }

    /// <summary>
    /// Returns the value of a specified unit on a specified line in an INF file.
    /// </summary>
    /// <param name="index_">Specifies the field number. This value is 0-based and is the same as the Microsoft® Win32®-defined index.</param>
    /// <returns>The requested string</returns>
    public string GetStringField(uint index_)
    {
        // The string buffer is shared through the owning InfFile, so each returned string is
        // copied out before the next call overwrites the buffer.
        if (UnsafeNativeMethods.SetupGetStringField(ref _context, index_, File._buffer, (uint)File._buffer.Capacity, out uint requiredSize))
            return File._buffer.ToString();
        else
        {
            // On failure the call is retried once, only when the reported required size exceeds
            // the current capacity; the larger buffer is kept on the file for later calls.
            if (requiredSize > (uint)File._buffer.Capacity)
            {
                File._buffer = new StringBuilder((int)requiredSize);
                if (UnsafeNativeMethods.SetupGetStringField(ref _context, index_, File._buffer, (uint)File._buffer.Capacity, out requiredSize))
                    return File._buffer.ToString();
            }
        }
        // Reached when the field cannot be read, including an index past the end of the line.
        throw new Win32InfException("Error reading line from INF section " + Section + " in file " + File.Path);
    }

    /// <summary>
    /// Get all strings fields of this line.
    /// </summary>
    public List<string> GetStringFields()
    {
        List<string> result = new();
        // Field 0 is the line key, so only fields 1 through the field count are returned.
        for (uint i = 1, fieldCount = GetFieldCount(); i <= fieldCount; i++)
            result.Add(GetStringField(i));

        return result;
    }

    /// <summary>
    /// Retrieves the next sequential line in the same section in an INF file.
    /// </summary>
    /// <returns>Next line in the inf file</returns>
    public InfLine GetNextLine()
    {
        // The stored context advances in place, so after this call this object refers to the next
        // line as well; the returned line holds its own copy of the context.
        bool success = UnsafeNativeMethods.SetupFindNextLine(ref _context, ref _context);

        if (success)
            return new InfLine(File, _context, Section);
        return null;
    }

    /// <summary>
    /// Searches for subsequent lines that match the specified value.
    /// </summary>
    /// <param name="key_"></param>
    /// <returns></returns>
    public InfLine GetNextMatchingLine(string key_)
    {
        // Like GetNextLine, this moves this object's own position even when no further match is
        // found.
        bool success = UnsafeNativeMethods.SetupFindNextMatchLine(ref _context, key_, ref _context);

        if (success)
            return new InfLine(File, _context, Section);
        return null;
    }
}

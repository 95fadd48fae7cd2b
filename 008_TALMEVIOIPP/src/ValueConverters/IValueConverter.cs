using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Converts a tagged value to and from its actual type.
/// </summary>
public interface IValueConverter
{
    /// <summary>
    /// Reads the value from the stream.
    /// </summary>
    /// <param name="context">Context for decoding.</param>
    /// <param name="length">Length of the value.</param>
    /// <returns>The read value.</returns>
    Task<object?> ReadValueAsync(DecodeContext context, int length);

    /// <summary>
    /// Writes the value to the stream.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="encoding">Encoding to use.</param>
    /// <param name="value">Value to write.</param>
    void WriteValue(Stream stream, Encoding encoding, object? value);

    /// <summary>
    /// Gets the length of an object in a given encoding.
    /// </summary>
    /// <param name="encoding">Encoding for the length.</param>
    /// <param name="value">Value to get the length of.</param>
    /// <returns>The length.</returns>
    short GetLength(Encoding encoding, object? value);
}

using System.Text;
using TALMEVIO.Logging;

namespace TALMEVIO.VPSX;

/// <summary>
/// Provides utility methods for character set (encoding) operations.
/// </summary>
internal static class CharacterSetUtils
{
    /// <summary>
    /// Sets the console's output encoding to the specified character set.
    /// </summary>
    /// <param name="cs_">The character set to use for console output. This determines
    /// which encoding will be applied to <see cref="Console.OutputEncoding"/>.</param>
    /// <remarks>
    /// This method directly modifies <see cref="Console.OutputEncoding"/>, which affects all subsequent
    /// console output operations. The encoding stays in effect until explicitly changed.
    /// </remarks>
    public static void SetConsoleToCharacterSet(CharacterSet cs_)
    {
        // Any value not listed below falls through to the default branch and leaves the console
        // encoding as it was. No exception is raised, so the caller cannot tell the request was
        // ignored.
        switch (cs_)
        {
            case CharacterSet.UTF_8:
                Console.OutputEncoding = Encoding.UTF8;
                break;
            case CharacterSet.ASCII:
                Console.OutputEncoding = Encoding.ASCII;
                break;
            case CharacterSet.PC_850:
                // On .NET 8 the code-page encodings such as 850 and 1252 are only available after
                // the code-pages encoding provider has been registered. Without that registration
                // this call throws, and the exception propagates to the caller.
                Console.OutputEncoding = Encoding.GetEncoding(850);
                break;
            case CharacterSet.WINDOWS_1252:
                Console.OutputEncoding = Encoding.GetEncoding(1252);
                break;
            case CharacterSet.ISO_8859_1:
                // The ISO-8859 family maps to Windows code pages 28591 onward, one per part of the
                // standard. The two exceptions are ISO-8859-13 and ISO-8859-15, which use 28603
                // and 28605.
                Console.OutputEncoding = Encoding.GetEncoding(28591); // ISO-8859-1
                break;
            case CharacterSet.ISO_8859_2:
                Console.OutputEncoding = Encoding.GetEncoding(28592); // ISO-8859-2
                break;
            case CharacterSet.ISO_8859_3:
                Console.OutputEncoding = Encoding.GetEncoding(28593); // ISO-8859-3
                break;
            case CharacterSet.ISO_8859_4:
                Console.OutputEncoding = Encoding.GetEncoding(28594); // ISO-8859-4
                break;
            case CharacterSet.ISO_8859_5:
                Console.OutputEncoding = Encoding.GetEncoding(28595); // ISO-8859-5
                break;
            case CharacterSet.ISO_8859_6:
                Console.OutputEncoding = Encoding.GetEncoding(28596); // ISO-8859-6
                break;
            case CharacterSet.ISO_8859_7:
                Console.OutputEncoding = Encoding.GetEncoding(28597); // ISO-8859-7
                break;
            case CharacterSet.ISO_8859_8:
                Console.OutputEncoding = Encoding.GetEncoding(28598); // ISO-8859-8
                break;
            case CharacterSet.ISO_8859_9:
                Console.OutputEncoding = Encoding.GetEncoding(28599); // ISO-8859-9
                break;
            case CharacterSet.ISO_8859_13:
                Console.OutputEncoding = Encoding.GetEncoding(28603); // ISO-8859-13
                break;
            case CharacterSet.ISO_8859_15:
                Console.OutputEncoding = Encoding.GetEncoding(28605); // ISO-8859-15
                break;
            default:
                break;
        }
    }
}

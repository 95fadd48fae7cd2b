namespace TALMEVIO.LPR.Extensions;

/// <summary>
/// String helpers for control-file fields.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Returns the string unchanged if it has at most maxLength_ characters, otherwise its first
    /// maxLength_ characters.
    /// </summary>
    public static string Truncate(this string str_, int maxLength_)
    {
        return (str_.Length <= maxLength_ ? str_ : str_.Substring(0, maxLength_));
    }
}

namespace TALMEVIO.Util.Validation;

public static class DnsDomainNameValidation
{
    /// <summary>
    /// Requires at least two characters, starting with a letter or digit and not ending in "-" or
    /// ".". The length is capped at 255.
    /// </summary>
    private const string ValidPattern = "^[a-zA-Z0-9][a-zA-Z0-9-\\.]{0,253}[a-zA-Z0-9]$";

    // See: https://en.wikipedia.org/wiki/Domain_Name_System#Domain_name_syntax for more info
    public static bool IsValid(string dnsDomainName)
    {
        // On it's own this could be simplistic but when combined with the length validation
        // it becomes much more in depth.
        return StringValidation.IsPatternPresent(dnsDomainName, ValidPattern);
    }
}

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

public static class ScopeExtensions
{
    /// <summary>
    /// Splits an OAuth scope string (space-separated, RFC 6749 section 3.3) into its scopes.
    /// </summary>
    public static IEnumerable<string> ToScopeList(this string scope) =>
        scope.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}

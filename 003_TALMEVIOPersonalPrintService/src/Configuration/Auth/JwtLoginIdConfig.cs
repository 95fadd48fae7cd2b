namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth;

/// <summary>
/// Both a single Claim and a list of Claims can be configured; Claims starts empty rather than
/// null.
/// </summary>
public class JwtLoginIdConfig
{
    /// <summary>
    /// Gets/sets the name of the claim that contains the login id.
    /// </summary>
    public string? Claim { get; set; }

    /// <summary>
    /// Gets/sets the list of claims to use as a login id if the login id method is a JWT.
    /// </summary>
    public ICollection<string> Claims { get; set; } = new List<string>();
}

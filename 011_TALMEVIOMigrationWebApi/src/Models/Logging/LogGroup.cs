namespace TALMEVIO.Migration.WebApi.Models.Logging;

/// <summary>
/// All supported log groups, usable in configuration.
/// </summary>
public enum LogGroup
{
    /// <summary>Track all actions.</summary>
    All = 0,
    /// <summary>Track the web service All actions except authentication.</summary>
    AllWithoutAuthentication = 1,
    /// <summary>Track Authentication.</summary>
    Authentication = 2,
    /// <summary>Track Application.</summary>
    Application = 3,
    /// <summary>Track Database.</summary>
    Database = 4,
    /// <summary>Track WebService.</summary>
    WebService = 5,
    /// <summary>Track System.</summary>
    System = 6
}

namespace TALMEVIO.PersonalPrint.Service.Security;

/// <summary>
/// Proves to the system service that a request comes from a user service that is connected to its
/// hub: the token carries the hub connection of that user service.
/// </summary>
public class SystemServiceConnectionToken
{
    private SystemServiceConnectionToken(string connectionId)
    {
        ConnectionId = connectionId;
    }

    public string ConnectionId { get; }

    public static SystemServiceConnectionToken FromConnectionId(string connectionId) =>
        new(connectionId ?? throw new ArgumentNullException(nameof(connectionId)));

    /// <summary>
    /// Reads a token made by <see cref="ToString"/>.
    /// </summary>
    public static SystemServiceConnectionToken FromToken(string token) =>
        new(token ?? throw new ArgumentNullException(nameof(token)));

    public override string ToString() => ConnectionId;
}

namespace TALMEVIO.Net.NamedPipes;

/// <summary>
/// Interface used to share common data with other classes that implement INamedPipe
/// </summary>
public interface INamedPipeCommsData
{
    /// <summary>
    /// Shared settings read by both pipe server and client, so the two ends agree on names,
    /// identities and timeout.
    /// </summary>
    string GetLogName ();
    string GetPipeName ();
    int GetClientTimeoutMs ();
    string GetServerIdentity ();
    string GetClientIdentity ();
    string GetServerStopCommand ();
}

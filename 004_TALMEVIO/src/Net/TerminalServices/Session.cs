/*
 * A plain settable record of one terminal-services session, carrying its ids, its connect state,
 * its names and an optional Client with that connection's details.
 */
using System.Globalization;
using TALMEVIO.Win32;

namespace TALMEVIO.Net.TerminalServices;

public class Session
{
    public uint ExecEnvId { get; set; }
    public uint SessionId { get; set; }
    public SessionConnectState State { get; set; }
    public string Name { get; set; }
    public string Host { get; set; }
    public string User { get; set; }
    public string Domain { get; set; }
    public string Farm { get; set; }
    public Client Client { get; set; }

    public override string ToString()
    {
        // The summary shows only the id, name and state.
        return string.Format(CultureInfo.CurrentCulture, "Session {{SessionId: {0} Name: {1} State: {2}}}", this.SessionId, this.Name, this.State);
    }
}

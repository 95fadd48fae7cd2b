/*
 * Operating mode enum; Unknown is zero, so an unset mode never counts as PrintServer.
 */
namespace TALMEVIO.Migration.Agent
{
    public enum ClientMode
    {
        Unknown = 0, Workstation, PrintServer
    }
}

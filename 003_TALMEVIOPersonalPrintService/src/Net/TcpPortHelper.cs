/*
 * Gets an unused loopback TCP port by binding to port 0 and reading the assigned port.
 */
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.PersonalPrint.Service.Net;

public static class TcpPortHelper
{
    public static int GetFreePortNumber()
    {
        var tempListener = new TcpListener(IPAddress.Loopback, 0);
        tempListener.Start();
        var port = ((IPEndPoint)tempListener.LocalEndpoint).Port;
        // The port is released on return, so it is not reserved for the caller.
        tempListener.Stop();
        return port;
    }
}

/*
 * Names each stage of a socket connect, from DNS resolution through binding and connecting, along
 * with the failure and cancel outcomes.
 */
namespace TALMEVIO.Net
{
    public enum SocketConnectEventType
    {
        ResolvingDnsName,
        DnsResolutionFailed,
        DnsResolved,
        InitializingSocket,
        BindingToLocalPort,
        BindToLocalPortFailed,
        Connecting,
        Connected,
        ConnectFailed,
        AllAddressesFailed,
        Canceled
    }
}

/*
 * Settings that SocketUtils reads when connecting; a PreferredAddressFamily left Unspecified is
 * treated as IPv4 when the first address is chosen.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.Net;

public class SocketOptions
{
	public AddressFamily PreferredAddressFamily { get; set; }
	public SocketPortRange? LocalPortRange { get; set; }
	public IPAddress? LocalAddress { get; set; }
	public int ConnectTimeout { get; set; } = 30000;
	public int SendTimeout { get; set; } = 30000;
	public int ReceiveTimeout { get; set; } = 30000;
	public int BufferSize { get; set; } = 8192;
	/// <summary>
	/// The delay in milliseconds multiplied by an address's index before its parallel attempt
	/// starts.
	/// </summary>
	public int HappyEyeballsDelay { get; set; } = 150;
	public Action<SocketConnectEvent>? EventHandler { get; set; } = null;
	public SocketConnectStrategy ConnectStrategy { get; set; } = SocketConnectStrategy.HappyEyeballs;
	public IPreferredAddressCache? PreferredAddressCache { get; set; } = new DefaultPreferredAddressCache();
	public bool NoDelay { get; set; } = true;
}

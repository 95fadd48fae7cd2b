/*
 * Carries one connection-progress notification to SocketOptions.EventHandler; fields that a stage
 * does not set stay null or zero.
 */
using System;
using System.Net;

namespace TALMEVIO.Net;

public class SocketConnectEvent
{
	public SocketConnectEventType EventType { get; set; }
	public string? RemoteAddress { get; set; }
	public IPAddress? RemoteIp { get; set; }
	public int RemotePort { get; set; }
	public Exception? Exception { get; set; }
}

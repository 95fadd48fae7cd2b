/*
 * Opens TCP connections from a host name or an IP literal. After resolution, a single address or
 * the BasicSerial strategy connects only to the chosen first address. Otherwise every address is
 * raced, each started index × HappyEyeballsDelay ms late, and the first success completes a shared
 * TaskCompletionSource and cancels the rest through a linked token source. Under HappyEyeballs the
 * winner's remote IP is stored in PreferredAddressCache, so GetFirstAddress puts it first next
 * time. Each stage is reported through options.EventHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Logging;
using TALMEVIO.Net.Extensions;

namespace TALMEVIO.Net;

public static class SocketUtils
{
	public static async Task<Socket> ConnectTcpAsync(string address, int port, SocketOptions? options = null, CancellationToken cancellationToken = default)
	{
		// A fresh SocketOptions gets its own DefaultPreferredAddressCache, but that class stores
		// entries in a static dictionary, so cached winners still carry over between calls.
		options ??= new SocketOptions();
		options.EventHandler?.Invoke(new SocketConnectEvent
		{
			RemoteAddress = address,
			RemotePort = port,
			EventType = SocketConnectEventType.ResolvingDnsName,
		});
		cancellationToken.ThrowIfCancellationRequested();
		
		var hostEntry = await NetUtils.DnsGetHostEntryIfNotIPAddressAsync(address, cancellationToken);
		// filter to only v4 or v6 - exclude things like bluetooth
		var ipAddresses = hostEntry.AddressList
				.Where(a => a.AddressFamily is AddressFamily.InterNetwork or AddressFamily.InterNetworkV6)
				.ToList();
		if (ipAddresses.Count == 0)
		{
			options.EventHandler?.Invoke(new SocketConnectEvent
			{
				RemoteAddress = address,
				RemotePort = port,
				EventType = SocketConnectEventType.DnsResolutionFailed,
			});
			throw new IOException("Could not resolve IP address: " + address);
		}
		
		options.EventHandler?.Invoke(new SocketConnectEvent
		{
			RemoteAddress = address,
			RemotePort = port,
			EventType = SocketConnectEventType.DnsResolved,
		});
		
		var firstAddress = GetFirstAddress(address, port, ipAddresses, options);
		// Under BasicSerial only the first chosen address is tried, and CacheResult stores nothing
		// for it.
		if (ipAddresses.Count == 1 || options.ConnectStrategy == SocketConnectStrategy.BasicSerial)
		{
			var resultSocket = await ConnectTcpAsync(firstAddress, port, options, cancellationToken);
			return CacheResult(resultSocket, address, port, options);
		}
		
		// sort list so that the preferred address is first
		if (!firstAddress.Equals(ipAddresses[0]))
		{
			ipAddresses.Remove(firstAddress);
			ipAddresses.Insert(0, firstAddress);
		}

		var tcs = new TaskCompletionSource<Socket?>();
		var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
		
		// The race runs in the background while the caller awaits only tcs. tcs is completed
		// either by a winning attempt or by this task once every attempt has ended.
		_ = Task.Run(async () => {
			var tasks = ipAddresses
				.Select((a, idx) => TryParallelConnectAsync(tcs, a, idx, port, linked, options, linked.Token))
				.ToList();

			// WhenAll does not throw here, because each attempt catches its own exceptions and
			// returns a SocketResult.
			await Task.WhenAll(tasks);

			// If nothing succeeded
			if (!tcs.Task.IsCompleted)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					tcs.TrySetCanceled(cancellationToken);
					options.EventHandler?.Invoke(new SocketConnectEvent
					{
						RemoteAddress = address,
						RemotePort = port,
						EventType = SocketConnectEventType.Canceled,
					});
				}
				else
				{
					// After WhenAll every task is complete, so this picks the first failing
					// attempt's exception in address order.
					var ex = tasks
						.Where(t => t.IsCompleted && t.Result.Exception != null)
						.Select(t => t.Result.Exception)
						.FirstOrDefault();
					tcs.TrySetException(ex ?? new IOException($"Connection failed ({address}:{port})"));
					options.EventHandler?.Invoke(new SocketConnectEvent
					{
						RemoteAddress = address,
						RemotePort = port,
						EventType = SocketConnectEventType.AllAddressesFailed,
					});
				}
			}
		});

		var result = await tcs.Task;
		return CacheResult(result, address, port, options);
	}

	/// <summary>
	/// Only HappyEyeballs connections with a cache are recorded, keyed by the original name and
	/// port rather than the IP. The socket is returned unchanged in every case.
	/// </summary>
	private static Socket? CacheResult(Socket? socket, string address, int port, SocketOptions options)
	{
		if (socket == null ||
		    options.PreferredAddressCache == null ||
		    options.ConnectStrategy != SocketConnectStrategy.HappyEyeballs)
		{
			return socket;
		}
		
		var ip = ((IPEndPoint)socket.RemoteEndPoint!).Address;
		options.PreferredAddressCache.SetPreferredAddress(address, port, ip);
		return socket;
	}

	/// <summary>
	/// A cached address is used only if it appears in the current DNS result. Failing that, the
	/// first address of the preferred family is used, and failing that, the first address in the
	/// list.
	/// </summary>
	internal static IPAddress GetFirstAddress(string dnsName, int port, List<IPAddress> ipAddresses, SocketOptions options)
	{
		if (options.ConnectStrategy == SocketConnectStrategy.HappyEyeballs &&
			options.PreferredAddressCache != null)
		{
			var cached = options.PreferredAddressCache.GetPreferredAddress(dnsName, port);
			if (cached != null && ipAddresses.Any(a => cached.Equals(a)))
			{
				return cached;
			}
		}

		var preferredFamily = options.PreferredAddressFamily;
		if (preferredFamily == AddressFamily.Unspecified)
		{
			preferredFamily = AddressFamily.InterNetwork;
		}

		return ipAddresses.FirstOrDefault(a => a.AddressFamily == preferredFamily) ??
		       ipAddresses.First();
	}

	private struct SocketResult
	{
		public Socket? Socket { get; set; }
		public Exception? Exception { get; set; }
		public bool IsCanceled { get; set; }
	}

	/// <summary>
	/// If another attempt has already completed tcs, a socket that connects late is disposed and
	/// reported as canceled, so it is not counted as a failure.
	/// </summary>
	private static async Task<SocketResult> TryParallelConnectAsync(
		TaskCompletionSource<Socket?> tcs,
		IPAddress address,
		int addressIndex,
		int port,
		CancellationTokenSource cts,
		SocketOptions? options = null,
		CancellationToken cancellationToken = default)
	{
		// if already cancelled then don't bother creating the socket
		if (cancellationToken.IsCancellationRequested)
		{
			return new SocketResult {IsCanceled = true};
		}

		if (addressIndex != 0)
		{
			try
			{
				// The delay honours the token, so once the winner cancels, attempts with higher
				// indexes end here without opening a socket.
				await Task.Delay((addressIndex * (options?.HappyEyeballsDelay ?? 150)), cancellationToken);
			}
			catch (OperationCanceledException)
			{
				return new SocketResult {IsCanceled = true};
			}
		}

		try
		{
			var s = await ConnectTcpAsync(address, port, options, cancellationToken);
			if (s != null && tcs.TrySetResult(s))
			{
				cts.Cancel(); // Stop others
				return new SocketResult {Socket = s};
			}

			s?.Dispose();
			return new SocketResult {IsCanceled = true};
		}
		catch (OperationCanceledException)
		{
			return new SocketResult {IsCanceled = true};
		}
		catch (Exception ex)
		{
			return new SocketResult {Exception = ex};
		}
	}

	/// <summary>
	/// Throws instead of returning null. A cancellation raised through the caller's token surfaces
	/// as OperationCanceledException. Any other failure, including a canceled result while that
	/// token is not canceled, becomes an IOException.
	/// </summary>
	public static async Task<Socket> ConnectTcpAsync(IPAddress address, int port, SocketOptions? options = null, CancellationToken cancellationToken = default)
	{
		cancellationToken.ThrowIfCancellationRequested();

		options ??= new SocketOptions();
		var res = await InternalConnectTcpAsync(address, port, options.ConnectTimeout, options, cancellationToken);
		if (res.Socket != null)
		{
			return res.Socket;
		}
		
		if (res.IsCanceled)
		{
			cancellationToken.ThrowIfCancellationRequested();
		}

		throw new IOException($"Connection failed ({address}:{port})", res.Exception);
	}
	
	/// <summary>
	/// Failures are returned as a SocketResult rather than thrown, and the socket is disposed on
	/// every failure path. Only SendBufferSize is set from BufferSize.
	/// </summary>
	private static async Task<SocketResult> InternalConnectTcpAsync(IPAddress address, int port, int timeout, SocketOptions? options = null, CancellationToken cancellationToken = default)
	{
		options?.EventHandler?.Invoke(new SocketConnectEvent
		{
			RemoteIp = address,
			RemotePort = port,
			EventType = SocketConnectEventType.InitializingSocket,
		});
		var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
		if (options != null)
		{
			socket.SendTimeout = options.SendTimeout;
			socket.ReceiveTimeout = options.ReceiveTimeout;
			socket.SendBufferSize = options.BufferSize;
			socket.NoDelay = options.NoDelay;
			// Binding has to happen before connecting for the local port to come from the range.
			if (options.LocalPortRange != null)
			{
				try
				{
					await BindToPortInRangeAsync(socket, options.LocalPortRange, options);
				}
				catch (Exception ex)
				{
					options.EventHandler?.Invoke(new SocketConnectEvent
					{
						RemoteIp = address,
						RemotePort = port,
						EventType = SocketConnectEventType.BindToLocalPortFailed,
						Exception = ex,
					});
					socket.Dispose();
					return new SocketResult { Exception = ex }; // failed to bind
				}
			}
		}

		try
		{
			options?.EventHandler?.Invoke(new SocketConnectEvent
			{
				EventType = SocketConnectEventType.Connecting,
				RemoteIp = address,
				RemotePort = port,
			});
			await socket.ConnectWithTimeoutAsync(address, port, timeout, cancellationToken);
			options?.EventHandler?.Invoke(new SocketConnectEvent
			{
				EventType = SocketConnectEventType.Connected,
				RemoteIp = address,
				RemotePort = port,
			});
			return new SocketResult { Socket = socket };
		}
		catch (OperationCanceledException)
		{
			// A cancellation is not reported as ConnectFailed.
			socket.Dispose();
			return new SocketResult { IsCanceled = true };
		}
		catch (Exception ex)
		{
			options?.EventHandler?.Invoke(new SocketConnectEvent
			{
				EventType = SocketConnectEventType.ConnectFailed,
				RemoteIp = address,
				RemotePort = port,
				Exception = ex,
			});
			socket.Dispose();
			return new SocketResult { Exception = ex };
		}
	}

	/// <summary>
	/// Ports are tried in ascending order and the first free one is kept. Only AddressAlreadyInUse
	/// is skipped; any other bind error propagates.
	/// </summary>
	public static async Task BindToPortInRangeAsync(Socket socket, SocketPortRange range, SocketOptions? options = null)
	{
		options?.EventHandler?.Invoke(new SocketConnectEvent
		{
			EventType = SocketConnectEventType.BindingToLocalPort,
		});
		var localAddress = options?.LocalAddress;
		if (localAddress == null)
		{
			var family       = socket.AddressFamily;
			// With no local address set, the first local address of the socket's family is used,
			// or simply the first one if no family is set.
			var availableIps = (await Dns.GetHostEntryAsync(Dns.GetHostName())).AddressList;
			// With no LocalAddress set, an address is taken from a DNS lookup of the local host
			// name.
			if (availableIps.Length == 0)
			{
				throw new IOException("No available local address found");
			}

			localAddress = family == AddressFamily.Unspecified
				? availableIps[0]                                            // first IP found
				: availableIps.FirstOrDefault(a => a.AddressFamily == family);
			if (localAddress == null)
			{
				throw new IOException($"No available local address found with family of {family}");
			}
		}

		var bound = false;
		foreach (var port in range.GetPortsInRange())
		{
			try
			{
				socket.Bind(new IPEndPoint(localAddress, port));
				bound = true;
				break;
			}
			catch (SocketException ex) when (ex.SocketErrorCode == SocketError.AddressAlreadyInUse)
			{
				Log.Warn($"Port {port} already in use");
			}
		}

		if (!bound)
		{
			throw new IOException($"No available ports found between {range.Min} and {range.Max}");
		}
	}
}

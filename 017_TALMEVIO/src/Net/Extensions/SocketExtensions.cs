using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Net.Extensions;

/// <summary>
/// Socket operations bounded by a timeout. A timeout of zero or less (or -1 ms, or
/// <see cref="Timeout.InfiniteTimeSpan"/>) means no limit, as with <see cref="Socket.SendTimeout"/>.
/// When the time runs out the operation is aborted and a <see cref="TimeoutException"/> is thrown;
/// when <c>ct</c> is cancelled an <see cref="OperationCanceledException"/> is thrown instead.
/// </summary>
public static class SocketExtensions
{
	public static Task ConnectWithTimeoutAsync(this Socket socket, IPAddress address, int port, int timeout, CancellationToken ct = default)
	{
		return socket.ConnectWithTimeoutAsync(address, port, TimeSpan.FromMilliseconds(timeout), ct);
	}

	public static async Task ConnectWithTimeoutAsync(this Socket socket, IPAddress address, int port, TimeSpan timeout, CancellationToken ct = default)
	{
		using var timeoutCts = CreateTimeoutSource(timeout, ct);
		try
		{
			await socket.ConnectAsync(new IPEndPoint(address, port), timeoutCts.Token).ConfigureAwait(false);
		}
		catch (OperationCanceledException) when (!ct.IsCancellationRequested)
		{
			throw new TimeoutException($"Connection to {address}:{port} timed out after {timeout.TotalMilliseconds} ms");
		}
	}

	public static Task<int> SendWithTimeoutAsync(this Socket socket, ArraySegment<byte> buffer, int timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		return socket.SendWithTimeoutAsync(buffer, TimeSpan.FromMilliseconds(timeout), socketFlags, ct);
	}

	public static Task<int> SendWithTimeoutAsync(this Socket socket, byte[] buffer, TimeSpan timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		return socket.SendWithTimeoutAsync(new ArraySegment<byte>(buffer), timeout, socketFlags, ct);
	}

	/// <summary>
	/// Returns the number of bytes sent.
	/// </summary>
	public static async Task<int> SendWithTimeoutAsync(this Socket socket, ArraySegment<byte> buffer, TimeSpan timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		using var timeoutCts = CreateTimeoutSource(timeout, ct);
		try
		{
			return await socket.SendAsync(buffer, socketFlags, timeoutCts.Token).ConfigureAwait(false);
		}
		catch (OperationCanceledException) when (!ct.IsCancellationRequested)
		{
			throw new TimeoutException($"Send timed out after {timeout.TotalMilliseconds} ms");
		}
	}

	public static Task<int> ReceiveWithTimeoutAsync(this Socket socket, ArraySegment<byte> buffer, int timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		return socket.ReceiveWithTimeoutAsync(buffer, TimeSpan.FromMilliseconds(timeout), socketFlags, ct);
	}

	public static Task<int> ReceiveWithTimeoutAsync(this Socket socket, byte[] buffer, TimeSpan timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		return socket.ReceiveWithTimeoutAsync(new ArraySegment<byte>(buffer), timeout, socketFlags, ct);
	}

	/// <summary>
	/// Returns the number of bytes received; 0 means the remote end closed the connection.
	/// </summary>
	public static async Task<int> ReceiveWithTimeoutAsync(this Socket socket, ArraySegment<byte> buffer, TimeSpan timeout, SocketFlags socketFlags = SocketFlags.None, CancellationToken ct = default)
	{
		using var timeoutCts = CreateTimeoutSource(timeout, ct);
		try
		{
			return await socket.ReceiveAsync(buffer, socketFlags, timeoutCts.Token).ConfigureAwait(false);
		}
		catch (OperationCanceledException) when (!ct.IsCancellationRequested)
		{
			throw new TimeoutException($"Receive timed out after {timeout.TotalMilliseconds} ms");
		}
	}

	private static CancellationTokenSource CreateTimeoutSource(TimeSpan timeout, CancellationToken ct)
	{
		var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
		if (timeout > TimeSpan.Zero)
		{
			cts.CancelAfter(timeout);
		}
		return cts;
	}
}

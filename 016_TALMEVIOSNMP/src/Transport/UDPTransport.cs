using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Messages;
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.SNMP.Transport
{
	public class UDPTransport : ITransport, IDisposable
	{
		public int Timeout { get; set; } = 10000;

		public int MaxRetries { get; set; } = 3;

		public int MaxMessageSize { get; set; } = 1492;

		private readonly IPEndPoint _endpoint;

		private UdpClient _client;

		private SemaphoreSlim _semaphore;

		public UDPTransport(IPAddress ip_, UDPTransportConfig config_ = null)
		{
			UDPTransportConfig config = (config_ != null) ? config_ : new UDPTransportConfig();

			// Port, timeout, retries and datagram size all come from the config, replacing the
			// property defaults.
			_endpoint = new IPEndPoint(ip_, config.Port);

			Timeout = config.Timeout;
			MaxRetries = config.MaxRetries;
			MaxMessageSize = config.DatagramSize;

			_semaphore = new SemaphoreSlim(1, 1);

			// The family is required by the constructor because the C# UDP client cannot dual-bind two separate IPv6 sockets.
			// Therefore, we need to check the address being sent to and create/bind to the correct family socket type. 
			_client = new UdpClient(ip_.AddressFamily);
			// Connecting the socket restricts sends and receives to this one agent endpoint.
			_client.Connect(_endpoint);
		}

		public UDPTransport(string ip_, UDPTransportConfig config_ = null) : this(IPAddress.Parse(ip_), config_) { }

		public async Task SendRequest(ISNMPMessage req_, ISNMPMessage rsp_, CancellationToken ct_)
		{
			ObjectDisposedException.ThrowIf(_client == null, this);

			// The request is encoded into a buffer of MaxMessageSize bytes; len is the number of
			// bytes actually written.
			Byte[] requestBytes = new Byte[MaxMessageSize];
			int len = req_.Write(requestBytes);

			// We only want one active request at a time, otherwise receiving may race with another request's receive task.

			await _semaphore.WaitAsync(ct_).ConfigureAwait(false);
			using var receiveCts = CancellationTokenSource.CreateLinkedTokenSource(ct_);
			try
			{
				// One receive is started before the retry loop and reused, so a late reply to an
				// earlier send still completes it.
				var receiveTask = _client.ReceiveAsync(receiveCts.Token).AsTask();

				// With MaxRetries of 3 and Timeout of 10000 ms, a silent agent is given three
				// sends and about 30 seconds before the call fails.
				for (int retriesRemaining = MaxRetries; retriesRemaining > 0; --retriesRemaining)
				{
					if (await SendPacket(requestBytes, len, ct_) != len)
					{
						throw new TimeoutException("UDP send timed out.");
					}

					var firstTask = await Task.WhenAny(receiveTask, Task.Delay(Timeout, ct_));
					if (firstTask == receiveTask)
					{
						// Have received a UDP packet.

						rsp_.Read(receiveTask.Result.Buffer);
						return;
					}
				}

				throw new TimeoutException($"UDP receive timed out after {MaxRetries} attempts.");
			}
			finally
			{
				receiveCts.Cancel();
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Returns the number of bytes sent, or -1 if the send did not finish within Timeout.
		/// </summary>
		private async Task<int> SendPacket(byte[] buffer_, int len_, CancellationToken ct_)
		{
			var sendTask = _client.SendAsync(buffer_, len_);

			var requestTimeout = Task.Delay(Timeout, ct_);
			if (await Task.WhenAny(sendTask, requestTimeout) == sendTask)
			{
				return sendTask.Result;
			}
			return -1;
		}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (_client != null)
					{
						_client.Close();
						_client = null;
					}
				}
				disposedValue = true;
			}
		}

		// This code added to correctly implement the disposable pattern.
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
		}
		#endregion
	}
}

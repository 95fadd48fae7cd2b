using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Logging;

namespace TALMEVIO.LPR
{
    /// <summary>
    /// Listens for LPR clients on a TCP port and routes each connection's jobs to a queue looked up
    /// by name, falling back to DefaultQueue when the name is unknown.
    /// </summary>
    public class LPRServer : ILPRServer
    {
        private readonly object _sync = new();
        private ConcurrentDictionary<string, ILPRQueue> _queues = new();
        private ILPRQueue _defaultQueue;
        private CancellationTokenSource _cts;
        private Task? _listenTask;

        /// <summary>
        /// Gets the configuration for this server instance.
        /// </summary>
        public LPRServerConfig Config { get; }

        /// <summary>
        /// Gets or sets the default queue to be used when none of the other queues
        /// in this server are valid.
        /// </summary>
        public ILPRQueue DefaultQueue
        {
            get => _defaultQueue;
            set
            {
                // Assigning the same queue again does nothing.
                if (_defaultQueue != value)
                {
                    lock (_sync)
                    {
                        _defaultQueue = value;

                        // A named default queue is also registered by name, but it never replaces
                        // an existing queue that has the same name. A null or unnamed default
                        // stays out of the dictionary and is used only as the fallback.
                        if (_defaultQueue != null &&
                            !string.IsNullOrEmpty(_defaultQueue.QueueName) &&
                            !_queues.ContainsKey(_defaultQueue.QueueName))
                        {
                            _queues[_defaultQueue.QueueName] = _defaultQueue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Construct an <see cref="LPRServer"/> instance and use the specified <paramref name="config"/> (when
        /// provided) or create a new default configuration.
        /// </summary>
        /// <param name="config">The configuration to use for this server instance when not null.</param>
        public LPRServer(LPRServerConfig config = null)
        {
            Config = config ?? new LPRServerConfig();
        }

        /// <summary>
        /// Start this <see cref="ILPRServer"/> instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   Thrown in this server is already running.
        /// </exception>
        public void Start()
        {
            lock (_sync)
            {
                if (_listenTask != null)
                {
                    throw new InvalidOperationException("The server is already running");
                }

                _cts = new CancellationTokenSource();

                var token = _cts.Token;

                var listener = StartListener();

                this.IsRunning = true;

                if (listener != null)
                {
                    // Cancelling the token stops the listener, which ends the pending accept in
                    // DoListen. The null check and the lock keep the stop and the IsRunning reset
                    // from running more than once.
                    token.Register(
                        () =>
                        {
                            lock (_sync)
                            {
                                if (listener != null)
                                {
                                    try
                                    {
                                        listener.Stop();
                                    }
                                    finally
                                    {
                                        listener = null;
                                        this.IsRunning = false;
                                    }
                                }
                            }
                        });
                }

                // Passing the token to Task.Run means the loop never starts if the token is
                // cancelled before the task is scheduled.
                _listenTask = Task.Run(() => DoListen(listener, token), token);
            }
        }

        /// <summary>
        /// Starts an async loop that listens for and processes incoming TCP connections.
        /// </summary>
        /// <param name="listener">The socket listener to use.</param>
        /// <param name="cancellationToken">The cancellation token to use to cancel the async loop.</param>
        private async Task DoListen(TcpListener listener, CancellationToken cancellationToken)
        {
            // Each connection is awaited before the next accept, so clients are served one at a
            // time.
            while (!cancellationToken.IsCancellationRequested)
            {
                Socket? socket = null;

                try
                {
                    socket = await listener.AcceptSocketAsync(cancellationToken).ConfigureAwait(false);

                    await this.AcceptConnectionAsync(socket, cancellationToken);
                }
                catch (ObjectDisposedException)
                {

                }
                catch (Exception ex)
                {
                    // Errors raised after cancellation come from shutting down, so they are not
                    // logged.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        Log.Error($"Error accepting connection: {ex}");
                    }
                }
            }
        }

        /// <summary>
        /// Starts a TcpListener is the current configuration.
        /// </summary>
        private TcpListener StartListener()
        {
            var listener = new TcpListener(IPAddress.Parse(Config.BindAddress), Config.Port);
            
            // The IPv6Only option is applied only when binding to IPv6Any. With the default false,
            // one socket accepts both IPv4 and IPv6 clients. The option must be set before Start
            // binds the socket.
            if (IPAddress.IPv6Any.Equals(IPAddress.Parse(Config.BindAddress)))
            {
                listener.Server.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, Config.IPv6Only);
            }

            listener.Start();

            Log.Info($"LPR server started on port {Config.Port}");

            return listener;
        }

        /// <summary>
        /// Runs the server asynchronously.  The server will continue running until the <paramref name="cancellationToken"/> is cancelled.
        /// </summary>
        /// <param name="cancellationToken">The cancellationToken used to cancel the server listener.</param>
        /// <exception cref="InvalidOperationException">
        ///   Thrown in this server is already running.
        /// </exception>
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            // This check guards against a concurrent Start or RunAsync only loosely, because it
            // does not take _sync.
            if (this.IsRunning)
            {
                throw new InvalidOperationException("The server is already running");
            }

            this.IsRunning = true;

            TcpListener? listener = null;

            // stop the listener when the token is cancelled.
            var reg = cancellationToken.Register(() =>
            {
                try
                {
                    listener?.Stop();
                }
                catch (Exception)
                {

                }
            });

            try
            {
                listener = StartListener();

                await DoListen(listener, cancellationToken);
            }
            finally
            {
                // The registration is disposed first so the callback cannot race with the stop
                // below. Stop is wrapped in a try because the callback may already have stopped
                // the listener.
                reg.Dispose();

                try
                {
                    listener?.Stop();
                }
                catch (Exception)
                {

                }

                this.IsRunning = false;
            }
        }

        /// <summary>
        /// Gets whether the LPRServer is running or not. 
        /// </summary>
        public bool IsRunning { get; private set; }

        public void Stop()
        {
            Task? listenTask;
            CancellationTokenSource? cts;

            lock (_sync)
            {
                // The task and token source are taken and cleared under the lock, so only one
                // caller can stop a given run. A second call throws.
                listenTask = _listenTask ?? throw new InvalidOperationException("The server is not running");

                _listenTask = null;

                cts = _cts;

                _cts = null;
            }

            // Cancelling happens outside the lock because the cancellation callback itself takes
            // _sync.
            cts?.Cancel();

            try
            {
                // Stop blocks until the accept loop and any connection still being processed have
                // finished.
                listenTask.GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Log.Error($"Error stopping LPR listener loop:\n{ex}");
            }
        }

        private async Task AcceptConnectionAsync(Socket socket, CancellationToken ct)
        {
            Log.Debug("LPR client connection received.");

            try
            {
                var conn = new LPRServerConnection(this, socket, ct);

                await conn.ProcessAsync().ConfigureAwait(false);
            }
            catch (LPRException) { }
            catch (Exception ex)
            {
                Log.Error($"Error establishing LPR socket connection:\n{ex}");
            }
            finally
            {
                try { socket.Dispose(); } catch (Exception ex) { Log.Warn($"Failed to dispose of a LPR client socket:\n{ex}"); }
            }
        }

        public bool AddQueue(ILPRQueue queue)
        {
            if (queue == null)
            {
                throw new ArgumentNullException(nameof(queue), "Cannot add a null queue.");
            }

            if (string.IsNullOrEmpty(queue.QueueName))
            {
                throw new ArgumentException("Cannot add a queue without a valid queue name.");
            }

            // Returns false instead of replacing an existing queue when the name is already
            // registered.
            return _queues.TryAdd(queue.QueueName, queue);
        }

        public bool RemoveQueue(ILPRQueue queue)
        {
            if (queue == null)
            {
                throw new ArgumentNullException(nameof(queue), "Cannot remove a null queue.");
            }

            return RemoveQueue(queue.QueueName);
        }

        public bool RemoveQueue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot remove a queue without a valid queue name.");
            }

            return _queues.TryRemove(name, out var _);
        }

        public bool IsQueueValid(string name)
        {
            // Only registered queues count as valid. The default queue counts only if it was added
            // under its name.
            return _queues.TryGetValue(name, out var _);
        }

        public ILPRQueue GetQueue(string name)
        {
            // Unknown names fall back to _defaultQueue, which may be null when no default has been
            // set.
            if (!_queues.TryGetValue(name, out var queue))
            {
                return _defaultQueue;
            }

            return queue;
        }
    }

    public class LPRServerConfig
    {
        /// <summary>
        /// Gets or sets whether the server listener should be IPv6 only or support both IPv4 and IPv6. The default is false.
        /// </summary>
        public bool IPv6Only { get; set; } = false;

        /// <summary>
        /// Gets or sets the address to bind the server to. The default is <see cref="IPAddress.IPv6Any"/>.
        /// </summary>
        public string BindAddress { get; set; } = IPAddress.IPv6Any.ToString();

        /// <summary>
        /// Gets or sets the port to bind the server to. The default is 515.
        /// </summary>
        public int Port { get; set; } = 515;

        /// <summary>
        /// Gets or sets the timeout for sending data on the socket. The default is 5 minutes.
        /// </summary>
        public TimeSpan TcpSendTimeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Gets or sets the timeout for receiving data on the socket. The default is 5 minutes.
        /// </summary>
        public TimeSpan TcpReceiveTimeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Gets or sets whether zero-length data files are allowed. The default is <code>true</code>.
        /// </summary>
        public bool AllowZeroLengthDataFiles { get; set; } = true;
    }
}

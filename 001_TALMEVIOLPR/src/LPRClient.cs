/*
 * Implements the client side of the LPR/LPD print protocol over TCP. It submits a print job, reads
 * short or long queue status, removes jobs and triggers printing of waiting jobs. Each public
 * operation opens its own connection through the shared SocketOptions, writes a serialized command
 * and then either checks a one-byte acknowledgement or reads text until the server closes. Print
 * sends a receive-job command, then a control file and a data file as sub-commands in a
 * configurable order, each acknowledged in turn. Settings such as the encoding, length mode and
 * timeouts are read at send time, so changes apply to later operations.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using TALMEVIO.Net;
using TALMEVIO.Net.Extensions;
using TALMEVIO.LPR.Commands;
using TALMEVIO.LPR.Commands.Job;
using TALMEVIO.Logging;

namespace TALMEVIO.LPR
{
    public class LPRClient
    {
        public string Server { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// Like the timeout and buffer properties below, this forwards to SocketOptions, so setting
        /// it changes every connection opened afterwards by this client.
        /// </summary>
        public IPAddress LocalAddress
        {
            get { return SocketOptions.LocalAddress; }
            set { SocketOptions.LocalAddress = value; }
        }

        public AddressFamily PreferredAddressFamily
        {
            get { return SocketOptions.PreferredAddressFamily; }
            set { SocketOptions.PreferredAddressFamily = value; }
        }

        public int ConnectTimeout
        {
            get { return SocketOptions.ConnectTimeout; }
            set { SocketOptions.ConnectTimeout = value; }
        }

        public int SendTimeout
        {
            get { return SocketOptions.SendTimeout; }
            set { SocketOptions.SendTimeout = value; }
        }

        public int ReceiveTimeout
        {
            get { return SocketOptions.ReceiveTimeout; }
            set { SocketOptions.ReceiveTimeout = value; }
        }

        /// <summary>
        /// When true, GetQueueName adds the encoding's code page to every queue name sent, for
        /// printing, status and removal alike.
        /// </summary>
        public bool AddCodePageToQueueName { get; set; } = false;

        /// <summary>
        /// Setting true binds the local end to a port in 721 through 731; setting false clears the
        /// range. The getter reports true for any non-null range, including one assigned directly
        /// on SocketOptions.
        /// </summary>
        public bool UseStandardClientPort
        {
            get => (SocketOptions.LocalPortRange != null);
            set => SocketOptions.LocalPortRange = (value ? new SocketPortRange(721, 731) : null);
        }

        /// <summary>
        /// Chooses whether Print sends the data file before the control file; by default the
        /// control file goes first.
        /// </summary>
        public bool SendDataFileFirst { get; set; } = false;

        public int DataBufferSize
        {
            get { return SocketOptions.BufferSize; }
            set { SocketOptions.BufferSize = value; }
        }

        /// <summary>
        /// Used to serialize commands and the control file, to decode status replies in ReadToEnd,
        /// and for the code page suffix in GetQueueName.
        /// </summary>
        public Encoding StringEncoding { get; set; } = Encoding.ASCII;

        /// <summary>
        /// The defaults are a 20 s connect timeout, 30 s send and receive timeouts, an 8192-byte
        /// buffer and IPv4 preference. LogEvent receives connection progress events.
        /// </summary>
        public SocketOptions SocketOptions { get; } = new SocketOptions() { ConnectTimeout = 20000, SendTimeout = 30000, ReceiveTimeout = 30000, BufferSize = 8192, PreferredAddressFamily = AddressFamily.InterNetwork, EventHandler = LogEvent };

        /// <summary>
        /// Controls the length to send to the printer for the data file.
        /// This is generally provided by the client,, but for certain
        /// printing environments providing a data file size other than
        /// the actual size is needed.
        /// </summary>
        public enum DataFileLengthMode
        {
            /// <summary>
            /// Send zero as the data file length - this is only convenient for testing.
            /// </summary>
            SendZero,

            /// <summary>
            /// Send the actual length of the file - this is usually what should be used.
            /// </summary>
            SendActualLength,

            /// <summary>
            /// Send a longer file length than the actual length of the job data file.
            /// </summary>
            SendLongerDataFileLength,

            /// <summary>Caller names; Unset keeps the default, the actual length.</summary>
            Zero = SendZero, FileSize = SendActualLength, Unset = SendActualLength
        }

        /// <summary>
        /// Besides the announced data file length, this also decides in SendDataFile whether a
        /// terminating zero byte is sent and the server's acknowledgement is read. That happens
        /// only for SendActualLength, which Unset and FileSize alias.
        /// </summary>
        public DataFileLengthMode LengthMode { get; set; } = DataFileLengthMode.SendActualLength;

        /// <summary>
        /// The connection is only opened later, by each operation; 515 is used when no port is
        /// given.
        /// </summary>
        public LPRClient(string server_, int port_ = 515)
        {
            Server = server_;
            Port = port_;
        }

        /// <summary>
        /// The SocketOptions initializer runs before this body, so LocalAddress can be stored in it
        /// here.
        /// </summary>
        public LPRClient(IPAddress localAddress_, string server_, int port_)
        {
            LocalAddress = localAddress_;
            Server = server_;
            Port = port_;
        }

        /// <summary>
        /// Maps socket connection events to log levels. Failures go to Error, progress steps to
        /// Trace, a successful connect to Debug, and any unlisted event type to Warn.
        /// </summary>
        private static void LogEvent(SocketConnectEvent e)
        {
            switch (e.EventType)
            {
                case SocketConnectEventType.ResolvingDnsName:
                {
                    Log.Trace("LPR Client - Attempting to IP address (" + e.RemoteAddress + ")");
                    break;
                }

                case SocketConnectEventType.DnsResolved:
                {
                    Log.Trace("LPR Client - Successfully resolved IP address (" + e.RemoteAddress + ")");
                    break;
                }

                case SocketConnectEventType.DnsResolutionFailed:
                {
                    Log.Error("LPR Client - Failed to resolve IP address (" + e.RemoteAddress + ")");
                    break;
                }

                case SocketConnectEventType.InitializingSocket:
                {
                    Log.Trace("LPR Client - Setting socket options");
                    break;
                }

                case SocketConnectEventType.BindingToLocalPort:
                {
                    Log.Trace("LPR Client - Attempting to bind to standard LPR port for connection to " + e.RemoteAddress);
                    break;
                }

                case SocketConnectEventType.BindToLocalPortFailed:
                {
                    Log.Error("LPR Client - Failed to bind to standard LPR port (" + e.Exception?.Message + ")");
                    break;
                }

                case SocketConnectEventType.Connecting:
                {
                    Log.Trace($"LPR Client - Waiting for socket to connect to {e.RemoteIp}:{e.RemotePort}");
                    break;
                }

                case SocketConnectEventType.Connected:
                {
                    Log.Debug($"LPR Client - Connected to {e.RemoteIp}:{e.RemotePort}");
                    break;
                }

                case SocketConnectEventType.ConnectFailed:
                {
                    Log.Error($"LPR Client - Connection to {e.RemoteIp}:{e.RemotePort} failed ({e.Exception?.Message})");
                    break;
                }

                case SocketConnectEventType.AllAddressesFailed:
                {
                    Log.Error($"LPR Client - Failed to connect to {e.RemoteAddress}:{e.RemotePort} via all available IP addresses");
                    break;
                }

                default:
                    {
                        Log.Warn($"LPR Client - Unexpected socket event type ({e.EventType})");
                        break;
                    }
            }
        }

        /// <summary>
        /// Called once per public operation, so no connection is kept or reused between calls.
        /// </summary>
        private async Task<Socket> GetClientSocket(CancellationToken cancellationToken)
        {
            Socket clientSocket = await SocketUtils.ConnectTcpAsync(Server, Port, SocketOptions, cancellationToken);
            return clientSocket;
        }

        /// <summary>
        /// Reads a single byte from the server and accepts only a zero value. On any other outcome
        /// it can first send AbortJob on the same socket, then throw.
        /// </summary>
        private async Task VerifyResponse(Socket socket, string lastRequest_, CancellationToken cancellationToken, bool abortOnFail_ = true)
        {
            byte[] rspBuffer = new byte[1];

            int received = await ReceiveData(socket, rspBuffer, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            Exception e = CheckResponse(received, rspBuffer, lastRequest_);
            if (e != null)
            {
                if (abortOnFail_)
                {
                    // The abort is sent before throwing. If sending it fails, that exception
                    // replaces the response error.
                    await SendCommand(socket, new AbortJob(), cancellationToken);
                }

                throw e;
            }
        }

        /// <summary>
        /// This method checks that a response value was returned from the
        /// server.  Returns an Exception if there was a problem.
        /// </summary>
        private static Exception CheckResponse(int bytesReceived_, byte[] rspBuffer_, string cmdType_)
        {
            Exception ex = null;
            if (bytesReceived_ != 1)
            {
                ex = new Exception("No response received from server after sending " + cmdType_);
            }
            else if (rspBuffer_[0] != 0)
            {
                ex = new Exception($"Invalid response ({rspBuffer_[0]}) from server after sending {cmdType_}");
            }

            return ex;
        }

        /// <summary>
        /// Serializes the command fully into memory first, so it goes out in a single send call.
        /// </summary>
        private async Task SendCommand(Socket socket, Command cmd_, CancellationToken cancellationToken)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                await cmd_.Write(ms, StringEncoding);
                await SendData(socket, ms.ToArray(), cancellationToken);
            }
        }

        private async Task SendCommand(Socket socket, JobSubCommand cmd_, CancellationToken cancellationToken)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                await cmd_.Write(ms, StringEncoding);
                await SendData(socket, ms.ToArray(), cancellationToken);
            }
        }

        /// <summary>
        /// Passes false for abortOnFail_, so a rejected top-level command throws without sending
        /// AbortJob.
        /// </summary>
        private async Task SendCommandAndVerifyResponse(Socket socket, Command cmd_, string type_, CancellationToken cancellationToken)
        {
            await SendCommand(socket, cmd_, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            await VerifyResponse(socket, type_, cancellationToken, false);
        }

        /// <summary>
        /// Used for the control and data file sub-commands inside a job. By default a rejection
        /// sends AbortJob before throwing.
        /// </summary>
        private async Task SendCommandAndVerifyResponse(Socket socket, JobSubCommand cmd_, string type_, CancellationToken cancellationToken, bool abortOnFail_ = true)
        {
            await SendCommand(socket, cmd_, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            await VerifyResponse(socket, type_, cancellationToken, abortOnFail_);
        }

        /// <summary>
        /// Opens a fresh connection, sends the query and returns everything received until the
        /// server closes. No acknowledgement byte is expected.
        /// </summary>
        private async Task<string> SendCommandAndReadStringResponse(Command cmd_, CancellationToken cancellationToken)
        {
            string resp;
            using (Socket socket = await GetClientSocket(cancellationToken))
            {
                await SendCommand(socket, cmd_, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                resp = await ReadToEnd(socket, cancellationToken);
            }

            return resp;
        }

        /// <summary>
        /// Example: with the suffix enabled and Encoding.ASCII (code page 20127), queue "lp"
        /// becomes "lp..cp-20127".
        /// </summary>
        private string GetQueueName(string queue)
        {
            return AddCodePageToQueueName ? $"{queue}..cp-{StringEncoding.CodePage}" : queue;
        }

        /// <summary>
        /// Validates the job, then runs the whole submission on one connection. The finally block
        /// disposes a caller-supplied SpoolStream unless KeepStreamOpen is set, including when
        /// validation throws.
        /// </summary>
        public async Task Print(LPRJob job, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (string.IsNullOrEmpty(job.Queue))
                {
                    throw new ArgumentException("No Queue specified in LPR job");
                }

                // A supplied SpoolStream takes priority, so SpoolFile is only checked when no
                // stream is given.
                if (job.SpoolStream == null)
                {
                    if (string.IsNullOrEmpty(job.SpoolFile))
                    {
                        throw new ArgumentException("No SpoolFile or SpoolStream specified in LPR job");
                    }

                    // if job.Spool is a file, check to see whether or not
                    // it exists
                    if (!File.Exists(job.SpoolFile))
                    {
                        throw new ArgumentException("Specified SpoolFile does not exist - " + job.SpoolFile);
                    }
                }

                using (Socket socket = await GetClientSocket(cancellationToken))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var receiveRequest = new ReceivePrinterJob(GetQueueName(job.Queue));
                    await SendCommand(socket, receiveRequest, cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();

                    // No AbortJob is sent if the queue rejects the job, since no sub-command has
                    // been sent yet.
                    await VerifyResponse(socket, "RECEIVE PRINT JOB command", cancellationToken, false);
                    Log.Debug("LPR Client - RECEIVE PRINT JOB command sent successfully.");

                    if (SendDataFileFirst)
                    {
                        await SendDataFile(socket, job, cancellationToken);
                        await SendControlFile(socket, job, cancellationToken);
                    }
                    else
                    {
                        await SendControlFile(socket, job, cancellationToken);
                        await SendDataFile(socket, job, cancellationToken);
                    }

                    // Closing the send side tells the server the job is complete. The loop then
                    // drains replies until the server closes the connection, which returns 0.
                    socket.Shutdown(SocketShutdown.Send);

                    byte[] readBuffer = new byte[1024];
                    while (await ReceiveData(socket, readBuffer, cancellationToken) != 0)
                    {
                        // Read until the connection closes, not until we run
                        // out of buffer, so that all of the data is received.
                    }

                    socket.Close();

                    readBuffer = null;
                }
            }
            finally
            {
                // Dispose the SpoolFile if it is a stream and we were told to dispose it.
                if (job.SpoolStream != null && !job.KeepStreamOpen)
                {
                    job.SpoolStream.Dispose();
                }
            }
        }

        /// <summary>
        /// IDs narrow the report. A null list sends none, and the reply text is decoded with
        /// StringEncoding.
        /// </summary>
        public async Task<string> GetQueueStatusShort(string queue, List<string> ids = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            SendQueueStateShort shortCmd = new SendQueueStateShort(GetQueueName(queue));
            if (ids != null)
            {
                shortCmd.IDs.AddRange(ids);
            }

            return await SendCommandAndReadStringResponse(shortCmd , cancellationToken);
        }

        public async Task<string> GetQueueStatusLong(string queue, List<string> ids = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            SendQueueStateLong longCmd = new SendQueueStateLong(GetQueueName(queue));
            if (ids != null)
            {
                longCmd.IDs.AddRange(ids);
            }

            return await SendCommandAndReadStringResponse(longCmd, cancellationToken);
        }

        /// <summary>
        /// A null or empty agent falls back to the current OS user name. A null ids list sends the
        /// command with no IDs.
        /// </summary>
        public async Task RemoveJobs(string queue, List<string> ids, string agent = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            string ag = agent;
            if (string.IsNullOrEmpty(agent))
            {
                ag = Environment.UserName;
            }

            RemoveJobs removeCmd = new RemoveJobs(GetQueueName(queue), ag);
            if (ids != null)
            {
                removeCmd.IDs.AddRange(ids);
            }

            using (Socket socket = await GetClientSocket(cancellationToken))
            {
                await SendCommandAndVerifyResponse(socket, removeCmd, "REMOVE JOBS command", cancellationToken);
            }
        }

        /// <summary>
        /// Only asks the server to start printing the queue; nothing but the one-byte
        /// acknowledgement is read.
        /// </summary>
        public async Task PrintAnyWaitingJobs(string queue, CancellationToken cancellationToken = default(CancellationToken))
        {
            PrintAnyWaitingJobs printWaiting = new PrintAnyWaitingJobs(GetQueueName(queue));
            using (Socket socket = await GetClientSocket(cancellationToken))
            {
                await SendCommandAndVerifyResponse(socket, printWaiting, "PRINT ANY WAITING JOBS command", cancellationToken);
            }
        }

        /// <summary>
        /// Each chunk is decoded as it arrives and appended, so the result holds all bytes received
        /// before the server closed.
        /// </summary>
        private async Task<string> ReadToEnd(Socket socket, CancellationToken cancellationToken)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buffer = new byte[DataBufferSize];

            int ct = 0;
            while ((ct = await ReceiveData(socket, buffer, cancellationToken)) != 0)
            {
                sb.Append(StringEncoding.GetString(buffer, 0, ct));
            }

            return sb.ToString();
        }

        private async Task SendControlFile(Socket socket, LPRJob job, CancellationToken cancellationToken)
        {
            // The zero byte is written after the serialized control file so that one array carries
            // both.
            ControlFile controlFile = job.GetControlFile();
            byte[] controlFileBytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                controlFile.Write(ms, StringEncoding);
                ms.WriteByte(0); // Termination of control file is required
                controlFileBytes = ms.ToArray();
            }

            // The announced length excludes the terminator. For example, 40 bytes of control file
            // plus the zero give a 41-byte array, FileLength 40, and all 41 bytes sent below.
            ReceiveControlFile rcf = new ReceiveControlFile()
            {
                FileLength = controlFileBytes.Length - 1,
                JobNumber = job.JobNumber,
                Host = job.Host
            };

            // This is the job sub-command overload, so a rejection here sends AbortJob before
            // throwing.
            await SendCommandAndVerifyResponse(socket, rcf, "RECEIVE JOB CONTROL FILE command", cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            Log.Debug("LPR Client - RECEIVE JOB CONTROL FILE job sub-command sent successfully.");

            Log.Debug($"LPR Client - Attemping to send {controlFileBytes.Length} bytes of JOB CONTROL FILE");
            await SendData(socket, controlFileBytes, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            // The control file must be acknowledged before Print moves on to the data file or
            // finishes.
            await VerifyResponse(socket, "JOB CONTROL FILE", cancellationToken);
            Log.Debug("LPR Client - JOB CONTROL FILE sent successfully.");
        }

        /// <summary>
        /// Virtual, so a subclass can compute the announced length differently. Unset and FileSize
        /// share values with SendActualLength and use job.FileLength.
        /// </summary>
        protected virtual long GetDataFileLength(LPRJob job)
        {
            switch (LengthMode)
            {
                case DataFileLengthMode.SendZero:
                    return 0;

                case DataFileLengthMode.SendLongerDataFileLength:
                    // arbitrary - a large file would not reasonably exist
                    // so we just assume that there ought to be something there.
                    return 125899906843000;

                case DataFileLengthMode.SendActualLength:
                default:
                    return job.FileLength;
            }
        }

        /// <summary>
        /// Each helper wraps the buffer in an ArraySegment and applies the timeout read from
        /// SocketOptions at call time. Callers ignore the returned byte counts.
        /// </summary>
        private Task<int> SendData(Socket socket, byte[] buffer, CancellationToken cancellationToken) => socket.SendWithTimeoutAsync(new ArraySegment<byte>(buffer), SendTimeout, SocketFlags.None, cancellationToken);

        private Task<int> SendData(Socket socket, byte[] buffer, int offset, int size, CancellationToken cancellationToken) => socket.SendWithTimeoutAsync(new ArraySegment<byte>(buffer, offset, size), SendTimeout, SocketFlags.None, cancellationToken);

        private Task<int> ReceiveData(Socket socket, byte[] buffer, CancellationToken cancellationToken) => socket.ReceiveWithTimeoutAsync(new ArraySegment<byte>(buffer), ReceiveTimeout, SocketFlags.None, cancellationToken);

        /// <summary>
        /// Announces the data file length, streams the spool content in buffer-sized sends, and in
        /// SendActualLength mode ends with a zero byte and waits for the acknowledgement.
        /// </summary>
        private async Task SendDataFile(Socket socket, LPRJob job, CancellationToken cancellationToken)
        {
            ReceiveDataFile rdf = new ReceiveDataFile()
            {
                FileLength = GetDataFileLength(job),
                JobNumber = job.JobNumber,
                Host = job.Host
            };

            await SendCommandAndVerifyResponse(socket, rdf, "RECEIVE JOB DATA FILE command", cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            Log.Debug("LPR Client - RECEIVE JOB DATA FILE job sub-command sent successfully.");

            bool terminatorSent = false;

            byte[] buffer = new byte[DataBufferSize];
            int ct;
            Log.Debug($"LPR Client - Attempting to send {job.FileLength} bytes of JOB DATA FILE");

            Log.Debug("LPR Client - Opening file: " + job.SpoolFile);
            // Only a stream opened here from SpoolFile is disposed in this method; a caller's
            // SpoolStream is left for Print's finally block.
            Stream sourceStream = job.SpoolStream ?? File.OpenRead(job.SpoolFile);
            bool disposeStream = job.SpoolStream == null;
            try
            {
                // With throwOnEndOfStream false, the loop ends when a read returns 0 at end of
                // stream.
                while ((ct = await sourceStream.ReadAtLeastAsync(buffer, buffer.Length, false, cancellationToken)) != 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // A short read is treated as the end of the stream, so the single zero byte
                    // that ends the data file is appended into the same send; the buffer still has
                    // room because ct is below its length. Each read fills the buffer unless the
                    // stream has ended.
                    if (ct < buffer.Length && LengthMode == DataFileLengthMode.SendActualLength)
                    {
                        // Example: with an 8192-byte buffer and a 10000-byte file, the first send
                        // is 8192 bytes. The second read returns 1808, gets the zero at index
                        // 1808, and 1809 bytes are sent.
                        buffer[ct] = 0;
                        ct++;
                        terminatorSent = true;
                    }

                    await SendData(socket, buffer, 0, ct, cancellationToken);
                }
            }
            finally
            {
                if (disposeStream)
                {
                    sourceStream.Dispose();
                }
            }

            // In the other length modes no terminator is sent and no acknowledgement is read, so
            // Print moves straight on.
            if (LengthMode == DataFileLengthMode.SendActualLength)
            {
                if (!terminatorSent)
                {
                    // Reached when the content length is an exact multiple of the buffer size, for
                    // example 8192 bytes. The last full buffer had no room, so the zero goes out
                    // alone.
                    socket.Send(new byte[] { 0 });
                }
                await VerifyResponse(socket, "JOB DATA FILE", cancellationToken);
            }
            Log.Debug("LPR Client - JOB DATA FILE sent successfully.");
        }
    }
}

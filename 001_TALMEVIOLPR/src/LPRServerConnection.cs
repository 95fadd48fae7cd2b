using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.LPR.Commands;
using TALMEVIO.LPR.Commands.Job;
using TALMEVIO.Logging;
using TALMEVIO.Net.Extensions;

// ReSharper disable AccessToDisposedClosure

namespace TALMEVIO.LPR
{
    /// <summary>
    /// Handles a single client connection to an <see cref="TALMEVIO.LPR.ILPRServer"/>.
    /// </summary>
    public class LPRServerConnection
    {
        #region Constants
        /// <summary>
        /// Success response code
        /// </summary>
        private const byte RspSuccess = 0;

        /// <summary>
        /// Error response code
        /// </summary>
        private const byte RspError = 1;

        /// <summary>
        /// Read timed out value
        /// </summary>
        private const int ReadTimedOut = -1;

        /// <summary>
        /// Max valid file length to prevent unreasonable values
        /// </summary>
        private const long MaxValidFileLength = 1L << 40; // 1 TB

        /// <summary>
        /// Code page prefix.
        /// </summary>
        private const string CodePagePrefix = "..cp-";
        #endregion

        #region Variables
        /// <summary>
        /// Reference to the <see cref="TALMEVIO.LPR.ILPRServer"/> to which the client has connected.
        /// </summary>
        private readonly ILPRServer _server;

        /// <summary>
        /// The client socket.
        /// </summary>
        private readonly Socket _socket;

        /// <summary>
        /// Default encoding for strings.
        /// </summary>
        private Encoding _stringEncoding = Encoding.ASCII;

        /// <summary>
        /// Reusable buffer for receive operations.
        /// </summary>
        private readonly byte[] _buffer = new byte[8192];

        /// <summary>
        /// This token is passed to every socket send, receive and spool write on this connection.
        /// </summary>
        private readonly CancellationToken _ct;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor / Dependency Injection
        /// </summary>
        public LPRServerConnection(ILPRServer server, Socket socket, CancellationToken ct)
        {
            _server = server;
            _socket = socket;
            _ct = ct;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Meant to be run on a background thread so that multiple connections do not block each
        /// other.
        /// </summary>
        public async Task ProcessAsync()
        {
            try
            {
                // Each connection serves exactly one top-level command. The socket is closed once
                // that command finishes.
                await ReadInitialCommandAsync();
            }
            catch (LPRSocketClosedException)
            {
                // normal shutdown when the client closes; ignore
            }
            finally
            {
                // This runs on every exit path. Exceptions other than LPRSocketClosedException
                // still reach the caller after the close.
                _socket.Close();
            }
        }

        /// <summary>
        /// Log and return an exception.
        /// </summary>
        /// <param name="msg_">Detailed message regarding the exception.</param>
        /// <returns></returns>
        private static Exception GetException(string msg_)
        {
            Log.Error(msg_);
            return new LPRException(msg_);
        }

        /// <summary>
        /// Gets exception with message indicating that the socket has closed.
        /// </summary>
        /// <returns></returns>
        private static Exception GetSocketClosedException()
        {
            // The client has closed the socket. Exit the loop.
            Log.Debug("LPR connection closed by remote client.");
            return new LPRSocketClosedException("LPR connection closed by remote client.");
        }

        /// <summary>
        /// Throws an exception if the receive response was -1 or 0 and does nothing if it was
        /// greater than 0.
        /// </summary>
        /// <remarks>Many LPR commands start an operation after receiving them but don't
        /// acknowledge them until the operation has complete (from what I can tell), and if the
        /// response is delayed too long, the receive can time out while waiting for the
        /// acknowledgement.</remarks>
        /// <param name="bytesRead_"></param>
        /// <param name="timeoutMessage_">Message to use as part of the exception upon a receive
        /// timeout.</param>
        private static void ThrowIfReadFailed(
            int bytesRead_,
            string timeoutMessage_)
        {
            // ReadTimedOut (-1) means the read timed out. 0 means the peer closed. Any positive
            // count passes.
            if (bytesRead_ < 0)
            {
                // timed out
                throw GetException(timeoutMessage_);
            }

            if (bytesRead_ == 0)
            {
                // The client has closed the socket. Exit the loop.
                throw GetSocketClosedException();
            }
        }

        /// <summary>
        /// Gets an <see cref="LPRException"/> after logging and sending response.
        /// </summary>
        /// <param name="msg_">Detailed message</param>
        /// <returns></returns>
        private async Task<Exception> GetExceptionAndSendResponseAsync(string msg_)
        {
            Log.Error(msg_);

            try
            {
                // Sending the error byte is best effort. A failure here is swallowed so the caller
                // still gets the original message.
                await SendResponseAsync(false);
            }
            catch (Exception)
            {
                // Shouldn't happen, but don't override the exception thrown w\this
            }

            return new LPRException(msg_);
        }
        
        /// <summary>
        /// Reads a single-byte value and parses it to the specified <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Expected type of value to read</typeparam>
        /// <param name="type">Value to indicate the type of value being read - Only used for
        /// logging.</param>
        /// <returns></returns>
        private async Task<T> ReadSingleByteEnumAsync<T>(string type) where T : struct
        {
            var buffer = new byte[1];
            ThrowIfReadFailed(await ReadWithTimeoutAsync(buffer), $"Read of {type} type timed out");
            // Enum.IsDefined is given a byte, so T must have byte as its underlying type.
            // Otherwise IsDefined throws ArgumentException instead of rejecting the value.
            if (!Enum.IsDefined(typeof(T), buffer[0]))
            {
                throw await GetExceptionAndSendResponseAsync($"Invalid {type} type: {buffer[0]}");
            }

            // The value is boxed through object because a generic T cannot be cast straight from
            // byte.
            return (T) (object) buffer[0];
        }

        /// <summary>
        /// Reads a string from the socket up to the terminating character.
        /// </summary>
        /// <param name="type">Type of data being read (for logging)</param>
        /// <param name="terminator"></param>
        /// <returns>The read value. The terminator is dropped.</returns>
        private async Task<string> ReadStringToTerminatorAsync(
            string type,
            char terminator = '\n')
        {
            var resultStr = new StringBuilder();

            int bytesRead;
            string str;
            int termIdx;
            do
            {
                // Each receive overwrites the shared _buffer, so every chunk is decoded before the
                // next read.
                bytesRead = await ReadWithTimeoutAsync();
                ThrowIfReadFailed(bytesRead, $"Timed out while reading {type}");

                str = _stringEncoding.GetString(_buffer, 0, bytesRead);
                termIdx = str.IndexOf(terminator);
                if (termIdx != -1)
                {
                    resultStr.Append(str.AsSpan(0, termIdx));
                    break;
                }

                resultStr.Append(str);
            } while (bytesRead > 0);

            return resultStr.ToString();
        }

        /// <summary>
        /// Reads the initial LPR command from the connected client and handles the request.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        private async Task ReadInitialCommandAsync()
        {
            // The first byte is the command code. An undefined code gets an error byte and an
            // exception.
            var cmdType = await ReadSingleByteEnumAsync<CommandType>("LPR COMMAND");
            // The queue name, the operands and the newline must all arrive in this one receive. A
            // newline that comes in a later chunk is never seen.
            var bytesRead = await ReadWithTimeoutAsync();
            ThrowIfReadFailed(bytesRead, "Timeout while reading initial LPR command");

            // The remaining bytes contain the remote queue name and possibly some operands.
            var operandsIdx = -1;
            var termIdx = -1;
            for (var i = 0; i < bytesRead; i++)
            {
                // Only the first newline and the first space are recorded. Example: "lp1 bob 12\n"
                // gives operandsIdx 3 and termIdx 10, so the queue is "lp1" and the operands are
                // "bob 12".
                switch (_buffer[i])
                {
                    case (byte) '\n':
                        if (termIdx == -1)
                        {
                            termIdx = i;
                        }

                        continue;
                    case (byte) ' ':
                        if (operandsIdx == -1)
                        {
                            operandsIdx = i;
                        }

                        break;
                }
            }

            if (termIdx == -1)
            {
                throw GetException("No terminating newline found in LPR command");
            }

            // The queue name is decoded with the encoding in force so far, which is ASCII at this
            // point.
            var queue = _stringEncoding.GetString(
                _buffer,
                0,
                operandsIdx == -1 ? termIdx : operandsIdx);
            // This must run before the operands are decoded, because it may replace
            // _stringEncoding. The new encoding also applies to every later string on this
            // connection.
            ParseQueueName(queue, out queue, out _stringEncoding);

            var operands = string.Empty;
            if (operandsIdx != -1)
            {
                var operandsLen = termIdx - (operandsIdx + 1);
                // "lp1 \n" gives an operand length of 0, so operands stay empty.
                if (operandsLen > 0)
                {
                    operands = _stringEncoding.GetString(_buffer, operandsIdx + 1, operandsLen);
                }
            }

            switch (cmdType)
            {
                case CommandType.PrintAnyWaitingJobs:
                    await PrintAnyWaitingJobsAsync(queue);
                    break;
                case CommandType.ReceivePrinterJob:
                    await ReceivePrinterJobAsync(queue);
                    break;
                case CommandType.RemoveJobs:
                    await RemoveJobsAsync(queue, operands);
                    break;
                case CommandType.SendQueueStateShort:
                    await SendQueueStatusAsync(queue, operands, false);
                    break;
                case CommandType.SendQueueStateLong:
                    await SendQueueStatusAsync(queue, operands, true);
                    break;
                default:
                    // A defined CommandType that is not handled above ends here without sending
                    // any response byte.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Parses a queue name from a raw queue name. In the format <QUEUE>[<CP>] - ex:
        /// 'printer1..cp-866'
        /// The 'queueName' will be gleaned from characters to the left of the code page prefix and
        /// the 'enc' will be derived from the number to the right of the code page prefix.
        /// </summary>
        /// <param name="queue">The queue option from the LPR command - ex:
        /// 650bt..cp-20127'</param>
        /// <param name="queueName">The queue name portion (if any) from the supplied
        /// 'queue' - ex: '650bt'</param>
        /// <param name="enc">The encoding gleaned from the supplied 'queue' if any, or the
        /// default ASCII encoding if no encoding is supplied.</param>
        private static void ParseQueueName(string queue, out string queueName, out Encoding enc)
        {
            queueName = queue;
            enc = Encoding.ASCII;

            // The prefix match ignores case. Example: "650bt..cp-20127" gives queue "650bt" and
            // code page 20127.
            var cpIdx = queue.IndexOf(CodePagePrefix, StringComparison.OrdinalIgnoreCase);
            if (cpIdx == -1)
            {
                return;
            }

            // The suffix is stripped from the queue name even when the code page turns out to be
            // invalid.
            queueName = queue.Substring(0, cpIdx);
            try
            {
                // A non-numeric suffix or an unknown code page falls back to ASCII and only logs a
                // warning.
                var codePage = int.Parse(
                    queue.Substring(cpIdx + CodePagePrefix.Length),
                    System.Globalization.CultureInfo.InvariantCulture);
                enc = Encoding.GetEncoding(codePage);
            }
            catch (Exception)
            {
                Log.Warn(
                    "Invalid code page specified - Using default ASCII encoding for string " +
                    "values.");
            }
        }

        /// <summary>
        /// Gets the queue object from the server.
        /// </summary>
        /// <param name="queueName">The queue for which to search.</param>
        /// <param name="command">The command being processed (for logging)</param>
        /// <returns>The requested queue object.</returns>
        private async Task<ILPRQueue> GetQueueAsync(string queueName, string command)
        {
            var queue = _server.GetQueue(queueName);
            // An unknown queue gets an error byte before the exception.
            if (queue == null)
            {
                throw await GetExceptionAndSendResponseAsync(
                    $"Invalid {command} command - No such queue ({queueName})");
            }

            return queue;
        }

        /// <summary>
        /// Performs operation corresponding to 'print any waiting jobs'
        /// </summary>
        private async Task PrintAnyWaitingJobsAsync(
            string queueName)
        {
            var queue = await GetQueueAsync(queueName, "PRINT ANY WAITING JOBS");

            Log.Info($"Received PRINT ANY WAITING JOBS command for queue {queueName}");
            // The queue's result is sent back as the single acknowledgement byte.
            var rsp = await queue.PrintAnyWaitingJobsAsync();
            if (!await SendResponseAsync(rsp))
            {
                throw GetException("Failed to send response for PRINT ANY WAITING JOBS command");
            }
        }

        /// <summary>
        /// Performs operation corresponding to 'remove jobs'
        /// </summary>
        /// <param name="queueName">Name of printer queue.</param>
        /// <param name="operands">Remove jobs operands (includes user-id and option jobs to
        /// remove)</param>
        private async Task RemoveJobsAsync(
            string queueName,
            string operands)
        {
            // The user is required, so an empty operand string is rejected before the queue is
            // looked up.
            if (string.IsNullOrEmpty(operands))
            {
                throw await GetExceptionAndSendResponseAsync(
                    "Invalid REMOVE JOBS command - No user agent specified");
            }

            var queue = await GetQueueAsync(queueName, "REMOVE JOBS");
            // The first token is the user and the rest are job IDs. Example: "bob 12 13" gives
            // user "bob" and IDs ["12","13"].
            var parsed = LPRUtils.SplitOperands(operands);
            var userId = parsed[0];
            var jobIDs = new List<string>();
            for (var i = 1; i < parsed.Length; i++)
            {
                jobIDs.Add(parsed[i]);
            }

            var rsp = await queue.RemoveJobsAsync(userId, jobIDs);
            if (!await SendResponseAsync(rsp))
            {
                throw GetException("Failed to send response for REMOVE JOBS command");
            }
        }

        /// <summary>
        /// Performs operation corresponding to 'send queue state short/long'
        /// </summary>
        /// <param name="queueName">Name of printer queue.</param>
        /// <param name="operands">Send queue state operands (verbose JOB# p USER# or JOB#)</param>
        /// <param name="longForm">True for long, false for short</param>
        /// <exception cref="LPRException"></exception>
        private async Task SendQueueStatusAsync(
            string queueName,
            string operands,
            bool longForm)
        {
            var opTxt = longForm ? "LONG" : "SHORT";
            var command = $"SEND QUEUE STATE {opTxt}";
            var queue = await GetQueueAsync(queueName, command);
            var jobIDs = new List<string>();
            if (!string.IsNullOrEmpty(operands))
            {
                jobIDs.AddRange(LPRUtils.SplitOperands(operands));
            }

            string rsp;
            if (longForm)
            {
                rsp = await queue.GetQueueStatusLongAsync(jobIDs);
            }
            else
            {
                rsp = await queue.GetQueueStatusShortAsync(jobIDs);
            }

            // Status is sent as raw text in the connection's encoding, with no acknowledgement
            // byte.
            var encoded = _stringEncoding.GetBytes(rsp);
            var bytesSent = await _socket.SendWithTimeoutAsync(
                encoded,
                _server.Config.TcpSendTimeout,
                ct: _ct);
            // A negative count is treated as a send timeout.
            if (bytesSent < 0)
            {
                throw GetException($"Timeout while sending results of {command}");
            }

            if (bytesSent != encoded.Length)
            {
                throw GetException(
                    $"Response to {command} command failed - Attempted to send {encoded.Length} " +
                    $"bytes, but only sent {bytesSent}");
            }
        }

        /// <summary>
        /// Performs operation corresponding to 'Receive Job' command.
        /// </summary>
        /// <param name="queueName">Name of printer queue</param>
        private async Task ReceivePrinterJobAsync(
            string queueName)
        {
            var queue = await GetQueueAsync(queueName, "RECEIVE PRINT JOB");

            Log.Info($"Received ReceivePrinterJob request for queue {queueName}");

            LPRJob job;
            try
            {
                // If allocation fails there is no job to abort, so the client just gets an error
                // byte.
                job = await queue.AllocateJobAsync();
            }
            catch (Exception e)
            {
                throw await GetExceptionAndSendResponseAsync(
                    "Error allocating job: " + e.Message);
            }

            try
            {
                // The job is acknowledged only after it has been allocated. The client starts
                // sending sub-commands after this byte.
                if (!await SendResponseAsync(true))
                {
                    throw GetException(
                        "Failed to send response for RECEIVE PRINTER JOB command");
                }

                var controlFileProcessed = false;
                var dataFileProcessed = false;
                // Control and data files may come in either order. The loop ends only when both
                // have returned true. A sub-command that returned false does not count and may be
                // sent again.
                do
                {
                    // Get next job sub-command from client
                    var subCmdType = await ReadSingleByteEnumAsync<JobSubCommandType>(
                        "JOB SUB COMMAND");
                    switch (subCmdType)
                    {
                        case JobSubCommandType.AbortJob:
                            // An aborted job is never enqueued. The finally block still disposes
                            // its stream.
                            await queue.JobAbortedAsync(job);

                            await SendResponseAsync(true);
                            return;
                        case JobSubCommandType.ReceiveControlFile:
                            if (await ReceiveJobControlFileAsync(queue, job))
                            {
                                controlFileProcessed = true;
                            }

                            break;
                        case JobSubCommandType.ReceiveDataFile:
                            if (await ReceiveJobDataFileAsync(job))
                            {
                                dataFileProcessed = true;
                            }

                            break;
                        default:
                            // ReadSingleByteEnumAsync has already rejected undefined values. Only
                            // a defined but unhandled sub-command reaches this point.
                            throw new InvalidOperationException(
                                "Job sub command out of range.");
                    }
                } while (!(controlFileProcessed && dataFileProcessed));

                Log.Info($"Job {job.SpoolID} allocated successfully.");
                // The job is enqueued only after both files were accepted.
                await queue.EnqueueJobAsync(job);
            }
            catch (Exception)
            {
                // Any failure after allocation tells the queue the job was aborted before
                // rethrowing.
                await queue.JobAbortedAsync(job);
                throw;
            }
            finally
            {
                // When KeepStreamOpen is set, the stream is left open for whoever holds the job.
                if (!job.KeepStreamOpen)
                {
                    // Dispose if not already disposed
                    job.SpoolStream?.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles the command to receive the job control file and handles the file.
        /// </summary>
        /// <param name="queue">The queue to which the job is being sent.</param>
        /// <param name="job">The job.</param>
        /// <returns>False if the job sub-command was not successfully parsed or if the control
        /// file was not complete.</returns>
        private async Task<bool> ReceiveJobControlFileAsync(ILPRQueue queue, LPRJob job)
        {
            var cmd = await ReceiveJobSubCommandAsync<ReceiveControlFile>(
                "RECEIVE JOB CONTROL FILE");
            if (cmd == null)
            {
                return false;
            }

            // The data file sub-command sets JobNumber again, so the last file received wins.
            job.JobNumber = cmd.JobNumber;

            // Control file ends in single 0 byte
            var controlFile = await ReadStringToTerminatorAsync("JOB CONTROL FILE", terminator: '\0');
            // The control file text runs up to its 0 byte and has no length prefix.
            var parser = new ControlFile();
            try
            {
                parser.Parse(controlFile);
            }
            catch (Exception e)
            {
                throw await GetExceptionAndSendResponseAsync(
                    "Error parsing control file: " + e.Message);
            }

            // This runs only after a successful parse, so a rejected file changes nothing on the
            // job.
            parser.ApplyToJob(job);

            // The queue decides whether to accept the job, and the client's acknowledgement byte
            // mirrors that answer. A false result leaves controlFileProcessed unset.
            var ok = await queue.JobPendingAsync(job);
            await SendResponseAsync(ok);
            return ok;
        }

        /// <summary>
        /// Handles step to receive job sub-command
        /// </summary>
        /// <typeparam name="T">Expect type</typeparam>
        /// <param name="type">Operation type - Used for logging.</param>
        /// <returns><c>null</c> if the parsed command was not expected</returns>
        private async Task<T> ReceiveJobSubCommandAsync<T>(string type) where T : JobSubCommand, new()
        {
            // The sub-command operands end with '\n'.
            var operands = await ReadStringToTerminatorAsync("JOB SUB COMMAND OPERANDS");
            if (operands == null)
            {
                await SendResponseAsync(false);
                return null;
            }

            var cmd = new T();
            try
            {
                cmd.ParseOperands(operands);
            }
            catch (Exception e)
            {
                throw await GetExceptionAndSendResponseAsync(
                    $"Error processing {type} command: {e.Message}");
            }

            // The acknowledgement goes out before the file contents are read, because the client
            // waits for it before sending them.
            await SendResponseAsync(true);
            return cmd;
        }

        /// <summary>
        /// Handles the command to get the data file
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>True if the expected amount of data was read. Anything else results in an
        /// exception. </returns>
        private async Task<bool> ReceiveJobDataFileAsync(LPRJob job)
        {
            var cmd = await ReceiveJobSubCommandAsync<ReceiveDataFile>(
                "RECEIVE JOB DATA FILE");
            if (cmd == null)
            {
                return false;
            }

            // A zero-length file is accepted only when the configuration allows it.
            if (cmd.FileLength == 0 && !_server.Config.AllowZeroLengthDataFiles)
            {
                throw GetException("Unsupported zero-length data file received");
            }

            job.JobNumber = cmd.JobNumber;

            var expectedLen = cmd.FileLength;
            long totalReceived = 0;
            var trailerRead = false;
            // Length checks are skipped when the length is unknown (0) or implausibly large (at
            // least 1L << 40).
            var validateLength =
                expectedLen != 0 && expectedLen < MaxValidFileLength;

            // Use the provided stream to do the writes to disk
            var stream = job.SpoolStream ?? File.OpenWrite(job.SpoolFile);
            var disposeStream = job.SpoolStream == null;

            try
            {
                int bytesRead;
                // Loop until received the expected number of data bytes
                // (or until receive timeout, if length not known).
                while (!((bytesRead = await ReadWithTimeoutAsync()) == 0))
                {
                    if (bytesRead == ReadTimedOut)
                    {
                        throw await GetExceptionAndSendResponseAsync(
                            "Timeout while reading data file from socket");
                    }

                    totalReceived += bytesRead;

                    if (expectedLen != 0) // Got the length of the file
                    {
                        // One byte past the expected length is taken as the trailer and is not
                        // written. Example: with expectedLen 100, chunks of 60 and 41 give 101. So
                        // 40 bytes are written, the total becomes 100 and trailerRead is set.
                        if (totalReceived == expectedLen + 1)
                        {
                            // remote client has incorrectly sent 1 extra byte
                            // (this has been seen from real printers)
                            bytesRead--;
                            --totalReceived;
                            trailerRead = true;
                        }

                        // Validate at end to ensure that the last write operation is not flushed.
                        if (validateLength && totalReceived > expectedLen)
                        {
                            throw await GetExceptionAndSendResponseAsync(
                                "Received more than the expected number of data file bytes");
                        }
                    }

                    // A write failure sends an error byte. The stream is still disposed by the
                    // outer finally.
                    try
                    {
                        // Write buffer to file
                        await stream.WriteAsync(_buffer.AsMemory(0, bytesRead), _ct);
                    }
                    catch (Exception e)
                    {
                        throw await GetExceptionAndSendResponseAsync(
                            $"Error writing to spool file: " + e.Message);
                    }

                    // Once exactly the expected length is reached, the transfer ends and the file
                    // is acknowledged.
                    if (expectedLen != 0 && totalReceived == expectedLen)
                    {
                        // Have received what we expected to receive; consume the trailing zero
                        // byte if it has not arrived yet, then acknowledge success.
                        if (!trailerRead)
                        {
                            // The trailer is read into its own 1-byte buffer, so _buffer is left
                            // alone. Its value is not checked.
                            ThrowIfReadFailed(
                                await ReadWithTimeoutAsync(new byte[1]),
                                "Timeout while reading data file terminator");
                        }

                        // The acknowledgement is sent only here, so a file whose length is unknown
                        // is never acknowledged.
                        await SendResponseAsync(true);
                        break;
                    }
                }
            }
            finally
            {
                if (disposeStream)
                {
                    // This is a local stream for the job file
                    stream.Dispose();
                }

                // Otherwise, no need to dispose since we didn't create this stream.
            }

            // This catches a client that closed early. Example: 80 bytes arrive out of an expected
            // 100. The stream has already been disposed by the finally block.
            if (validateLength && totalReceived != expectedLen)
            {
                // This validation is in addition to the one above - can happen if length is less
                // expected. This stream is disposed in all other cases.
                throw GetException(
                    $"Did not receive expected number of data file bytes - Expected " +
                    $"{expectedLen} but received {totalReceived}");
            }

            return true;
        }

        /// <summary>
        /// Sends a response to the client via the remote socket belonging to this object.
        /// </summary>
        /// <param name="rsp_"><c>true</c> for success and <c>false</c> for failure.</param>
        /// <returns><c>true</c> if the response was successfully handled</returns>
        private async Task<bool> SendResponseAsync(bool rsp_)
        {
            // The response is a single byte, 0 for success and 1 for error.
            var buffer = new[] {rsp_ ? RspSuccess : RspError};
            // The response counts as handled only if exactly that one byte was sent.
            return await _socket.SendWithTimeoutAsync(
                       buffer,
                       _server.Config.TcpSendTimeout,
                       ct: _ct) == 1;
        }

        /// <summary>
        /// Attempts to read from the remote end, but returns the <see cref="ReadTimedOut"/>
        /// value if the read timed out instead of throwing an exception.
        /// </summary>
        /// <param name="buffer_">[Optional ]</param>
        /// <returns>The number of bytes read, 0 if the read failed, or <see
        /// cref="ReadTimedOut"/> if the read timed out.</returns>
        private async Task<int> ReadWithTimeoutAsync(byte[] buffer_ = null)
        {
            try
            {
                var count = await _socket.ReceiveWithTimeoutAsync(
                                buffer_ ?? _buffer,
                                _server.Config.TcpReceiveTimeout,
                                ct: _ct);
                // A count of -1 is reported as 0, so callers treat it as a close. This keeps -1
                // reserved for ReadTimedOut.
                if (count == -1)
                {
                    Log.Warn("LPR Server - Read returned -1. Reporting 0 instead"); // unexpected...
                    return 0;
                }

                return count;
            }
            catch (TimeoutException e)
            {
                // A timeout is returned as ReadTimedOut rather than thrown. Other exceptions are
                // logged and rethrown.
                Log.Error("LPR Server - Read timed out");
                Log.Error(e);
                return ReadTimedOut;
            }
            catch (Exception e)
            {
                Log.Error("LPR Server - Read failed");
                Log.Error(e);
                throw;
            }
        }
        #endregion
    }
}

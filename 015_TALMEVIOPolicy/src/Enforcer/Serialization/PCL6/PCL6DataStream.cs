using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform;
using TALMEVIO.PDL.PCL6;
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6
{
    /// <summary>
    /// Holds one PCL XL stream in memory as a header plus an ordered operation list, and can also
    /// transform a stream while it passes through without holding it whole.
    /// </summary>
    public class PCL6DataStream
    {
        #region Properties
        /// <summary>
        /// Default header used when nothing has been read; Read and ReadAsync replace it with the
        /// parsed header.
        /// </summary>
        public PCL6StreamHeader Header { get; private set; } = new PCL6StreamHeader() {
            BinaryFormatIndicator = 0x29,

            StreamClassName = "HP-PCL XL",
            ProtocolClassNumber = "2",
            ProtocolClassRevision = "1"
        };
        public List<PCL6Operation> Operations { get; } = new List<PCL6Operation>();
        #endregion

        #region Public methods
        /// <summary>
        /// Appends parsed operations to Operations without clearing it, so reading twice into one
        /// instance concatenates both streams.
        /// </summary>
        public void Read(Stream stream, bool includeData = true)
        {
            PCL6Parser parser = CreateReadParser(includeData);

            // Chunk size only affects how often Process is called; the parser carries state across
            // chunks.
            byte[] buffer = new byte[16384];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                // We ignore the stop position, since it should consume the entire stream
                _ = parser.Process(buffer, 0, read);
            }
        }
        public async Task ReadAsync(Stream stream, bool includeData = true)
        {
            PCL6Parser parser = CreateReadParser(includeData);

            byte[] buffer = new byte[16384];
            int read;
            while ((read = await stream.ReadAsync(buffer)) != 0)
            {
                // We ignore the stop position, since it should consume the entire stream
                _ = parser.Process(buffer, 0, read);
            }
        }

        /// <summary>
        /// Operations are written with their embedded data inline, so the whole result is produced
        /// synchronously on the caller's stream.
        /// </summary>
        public void Write(Stream stream)
        {
            PCL6StreamWriter writer = new PCL6StreamWriter(stream, false);

            writer.Write(Header);

            foreach (PCL6Operation op in Operations)
            {
                writer.Write(op, true);
            }
        }
        /// <summary>
        /// Header and each operation are staged in one reused memory stream so only one operation's
        /// bytes are buffered at a time.
        /// </summary>
        public async Task WriteAsync(Stream stream)
        {
            using MemoryStream mStream = new MemoryStream(1024);
            PCL6StreamWriter writer = new PCL6StreamWriter(mStream, false);

            writer.Write(Header);
            mStream.Position = 0;
            await mStream.CopyToAsync(stream);

            foreach (PCL6Operation op in Operations)
            {
                // Basically write the operation out to the memory stream and then copy it to the
                // stream, otherwise this could take up a large amount of memory for embedded data
                mStream.Position = 0;
                // Truncating is required; resetting Position alone would leave bytes of a longer
                // previous operation that CopyToAsync would send again.
                mStream.SetLength(0);

                // Written without data so large embedded payloads go straight to the target below
                // instead of through the memory stream.
                writer.Write(op, false);

                mStream.Position = 0;
                await mStream.CopyToAsync(stream);

                if (op.Data != null)
                {
                    byte[] dataBuf = op.Data.GetEmbeddedData();
                    // An empty or missing payload writes nothing, not even the data type byte.
                    if (dataBuf == null || dataBuf.Length == 0)
                        continue;

                    // The data type byte and the data length (one byte after 0xFB, four after
                    // 0xFA, in the stream's byte order) are staged like the operation.
                    mStream.SetLength(0);
                    writer.WriteByte((byte)op.Data.DataType);
                    if (op.Data.DataType == PCL6DataType.embedded_data_length_byte)
                        writer.WriteByte((byte)dataBuf.Length);
                    else
                        writer.Write(dataBuf.Length);
                    mStream.Position = 0;
                    await mStream.CopyToAsync(stream);

                    await stream.WriteAsync(dataBuf);
                }
            }

            return;
        }
        #endregion

        #region Common helper methods
        private PCL6Parser CreateReadParser(bool includeData)
        {
            return new PCL6Parser() {
                HeaderHandler = (hdr) => {
                    Header = hdr;
                    // Returning false tells the parser to continue rather than stop.
                    return false;
                },
                OperationHandler = (operation) => {
                    Operations.Add(operation);
                    return false;
                },
                ReadEmbeddedData = includeData,
            };
        }

        /// <summary>
        /// Treats NUL, tab, line feed, vertical tab, form feed, carriage return and space as
        /// whitespace; any byte above 0x7F is never whitespace.
        /// </summary>
        public static bool IsWhiteSpace(byte val_)
        {
            // This function assumes ASCII text encoding - not sure if there's
            // a better way to tell .NET this...

            // NULL space vertical tab form feed, space
            if (val_ == 0x00 || val_ == 0x09 || val_ == 0x0A || val_ == 0x0B || val_ == 0x0C || val_ == 0x0D || val_ == 0x20)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region File-based PCL6 Transform
        /// <summary>
        /// The output file is truncated or created before reading starts, so in_ and out_ must not
        /// name the same file.
        /// </summary>
        public static async Task TransformAsync(string in_, string out_, List<IPCL6Transform> transforms_)
        {
            using (FileStream fsIn = File.Open(in_, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fsOut = File.Open(out_, FileMode.Create, FileAccess.Write))
                {
                    await TransformAsync(fsIn, fsOut, transforms_);
                }
            }
        }
        #endregion

        #region Streaming PCL6 Transform
        /// <summary>
        /// Applies transforms from a list while reading/writing from a stream. This allows
        /// transforms to be applied to the stream while the entire stream is not required to
        /// reside in memory, and can be used for POST sources like network streams.
        /// </summary>
        public static void Transform(Stream sIn, Stream sOut, List<IPCL6Transform> transforms)
        {
            // Build the PCL6 transform table of operation/attribute IDs to actual transform classes
            List<IPCL6Transform>[] transformTable = BuildTransformTable(transforms);

            PCL6StreamWriter writer = new PCL6StreamWriter(sOut, false);
            // Every handler returns false so parsing continues; an early stop only happens inside
            // the parser after an embedded data item.
            PCL6Parser parser = new PCL6Parser() {
                HeaderHandler = (hdr) => {
                    writer.Write(hdr);
                    return false;
                },
                OperationHandler = (oper) => {
                    // Transforms must run before the write, since the operation is serialized
                    // immediately.
                    ApplyTransforms(transformTable, oper);
                    writer.Write(oper, false);
                    return false;
                },
                EmbeddedDataHandler = (data) => {
                    byte[] dataBuf = data.GetEmbeddedData();
                    if (dataBuf == null || dataBuf.Length == 0)
                    {
                        return false;
                    }

                    writer.WriteByte((byte)data.DataType);
                    // Unsigned byte arrays of up to 255 bytes get a one-byte length; anything else
                    // gets the writer's multi-byte length, e.g. 300 bytes always takes the longer
                    // form.
                    if (data.DataType == PCL6DataType.embedded_data_length_byte && dataBuf.Length <= 255)
                    {
                        writer.WriteByte((byte)dataBuf.Length);
                    }
                    else
                    {
                        writer.Write(dataBuf.Length);
                    }
                    writer.Write(dataBuf);
                    return false;
                },
                ReadEmbeddedData = true,

            };

            int read;
            byte[] buffer = new byte[16384];
            while ((read = sIn.Read(buffer, 0, buffer.Length)) != 0) {
                int processed = parser.Process(buffer, 0, read);
                // Bytes left after an early stop are copied verbatim, so they bypass transforms
                // entirely.
                if (processed < read)
                {
                    // We have unprocessed data, so it should have been the data portion of the DataEmbedded
                    // operation after the parser exited early. We need to write whatever data remains in
                    // the buffer to the output stream.
                    sOut.Write(buffer, processed, read - processed);
                }
            }
        }
        /// <summary>
        /// Handlers only queue items; transforms and writes happen after each Process call so the
        /// parser is never held up by slow output.
        /// </summary>
        public static async Task TransformAsync(Stream sIn, Stream sOut, List<IPCL6Transform> transforms)
        {
            // Build the PCL6 transform table of operation/attribute IDs to actual transform classes
            List<IPCL6Transform>[] transformTable = BuildTransformTable(transforms);


            // As we want to avoid writing directly to the output stream while processing, we have to
            // buffer the parsed items to a pending write collection. The target is a network stream and it's
            // going to stall our processing if we're writing while attempting to parse the input stream


            List<PendingWrite> pendingWrites = new List<PendingWrite>();
            PCL6Parser parser = new PCL6Parser() {
                HeaderHandler = (hdr) => {
                    pendingWrites.Add(new PendingWrite() {
                        Header = hdr
                    });
                    return false;
                },
                OperationHandler = (operation) => {
                    pendingWrites.Add(new PendingWrite() {
                        Operation = operation
                    });
                    return false;
                },
                EmbeddedDataHandler = (data) => {
                    pendingWrites.Add(new PendingWrite() {
                        EmbeddedData = data
                    });
                    return false;
                },
                ReadEmbeddedData = true,
            };

            using MemoryStream mStream = new MemoryStream(1024);
            PCL6StreamWriter writer = new PCL6StreamWriter(mStream, false);

            int read;
            byte[] buffer = new byte[16384];
            while ((read = await sIn.ReadAsync(buffer)) != 0)
            {
                int processed = parser.Process(buffer, 0, read);

                // Items must be flushed in queue order, and before the leftover raw bytes below,
                // to keep the output byte order equal to the input.
                foreach (PendingWrite write in pendingWrites)
                {
                    if (write.Header != null)
                    {
                        writer.Write(write.Header);
                    }

                    if (write.Operation != null)
                    {
                        // Transforms run here rather than in the handler, so they still see
                        // operations in stream order.
                        ApplyTransforms(transformTable, write.Operation);
                        writer.Write(write.Operation, false);
                    }

                    if (write.EmbeddedData != null)
                    {
                        byte[] dataBuf = write.EmbeddedData.GetEmbeddedData();
                        if (dataBuf == null || dataBuf.Length == 0)
                            continue;

                        // The data type byte, the data length and the data are staged and copied below.
                        write.EmbeddedData.Write(writer);
                    }

                    // Only copies when something was staged.
                    if (mStream.Position != 0)
                    {
                        mStream.Position = 0;
                        await mStream.CopyToAsync(sOut);

                        mStream.Position = 0;
                        mStream.SetLength(0);
                    }
                }

                // Cleared after each chunk so items are written exactly once.
                pendingWrites.Clear();

                // Remember the parser stops on two occassions - at the end of the stream and after it
                // has processed the first data item in a DataEmbeddedData/XL operation, so we still
                // have data in the read buffer that should be written to the stream
                if (processed < read)
                {
                    await sOut.WriteAsync(buffer.AsMemory(processed, (read - processed)));
                }
            }
        }

        /// <summary>
        /// The table is indexed by the raw operator byte, so it must have 256 entries; a null slot
        /// means no transform for that operator.
        /// </summary>
        public static void ApplyTransforms(List<IPCL6Transform>[] transformTable, PCL6Operation operation)
        {
            List<IPCL6Transform> transforms = transformTable[operation.RawID];

            // Only apply on operations with transforms
            if (transforms == null)
                return;

            // Attempt to apply transforms on the given operation, removing any transforms that
            // should only be applied once.
            List<IPCL6Transform> applyOnce = new List<IPCL6Transform>();
            // Removal is deferred because changing the list while enumerating it would throw.
            foreach(IPCL6Transform transform in transforms)
            {
                // A once-only transform stays in the table until TryToApply reports success.
                if (transform.TryToApply(operation) && transform.OnlyApplyOnce)
                {
                    applyOnce.Add(transform);
                }
            }

            // Remove any transforms set to only apply once but did apply
            foreach(IPCL6Transform transform in applyOnce)
            {
                transforms.Remove(transform);
            }
        }

        private static List<IPCL6Transform>[] BuildTransformTable(List<IPCL6Transform> transforms_)
        {
            // One slot per possible operator byte; slots stay null unless some transform registers
            // for them.
            List<IPCL6Transform>[] transforms = new List<IPCL6Transform>[256];
            foreach (IPCL6Transform transform in transforms_)
            {
                foreach (byte op in transform.GetOperations())
                {
                    if (transforms[op] == null)
                    {
                        transforms[op] = new List<IPCL6Transform>();
                    }

                    // A transform listing the same operator twice is added twice and runs twice
                    // per operation.
                    transforms[op].Add(transform);
                }
            }

            return transforms;
        }

        /// <summary>
        /// Exactly one property is set per queued item.
        /// </summary>
        private sealed class PendingWrite
        {
            public PCL6StreamHeader Header { get; set; } = null;
            public PCL6Operation Operation { get; set; } = null;
            public IPCL6EmbeddedDataValue EmbeddedData { get; set; } = null;
        }
        #endregion
    }
}

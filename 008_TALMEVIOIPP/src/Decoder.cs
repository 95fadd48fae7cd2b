/*
 * Decodes a whole IPP message: it reads the header into the message, then loops over tag bytes.
 * Delimiter tags mark group boundaries, and all other tags are attribute values handed to a
 * DecodeContext, which assembles each attribute and commits it to the current group. Decoding
 * stops at the end-of-attributes delimiter, after optionally reading document content, or when the
 * stream runs out.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.ValueConverters;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP {
    public class Decoder {
        public ConverterMap ConverterMap { get; }

        public bool EnsureConformance {
            get; set;
        }

        public Decoder() {
            ConverterMap = new ConverterMap();
        }

        public Decoder(ConverterMap converterMap) {
            ConverterMap = converterMap;
        }

        public static async Task DecodeHeaderAsync(DecodeContext context, Message msg) {
            var header = await context.ReadHeaderAsync();
            msg.MajorVersion = header.MajorVersion;
            msg.MinorVersion = header.MinorVersion;
            msg.OperationOrStatus = header.OperationOrStatus;
            msg.RequestId = header.RequestId;
        }

        public async Task<long> Decode(Stream stream, Message msg, bool pastHeader = false, bool skipContent = false) {
            // Both groups start as the message's unsupported-attributes set, so values arriving
            // before the first delimiter are kept there.
            var context = new DecodeContext(stream) {
                CurrentGroup = msg.UnsupportedAttributes,
                UnknownGroup = msg.UnsupportedAttributes,
                EnsureConformance = EnsureConformance
            };

            if (!pastHeader) {
                await DecodeHeaderAsync(context, msg);
            }

            // This check also runs when pastHeader is true, so in that case the caller must
            // already have set the version on msg. For example, 1.1 and 2.0 pass, while 3.0
            // throws.
            if (msg.MajorVersion != 1 && msg.MajorVersion != 2) {
                var statusCode = StatusCode.ServerErrorVersionNotSupported;
                throw new IPPException(statusCode, $"Message indicates IPP version {msg.MajorVersion}.{msg.MinorVersion}, which is not supported");
            }

            var operationAttrsFound = false;

            byte? next;
            var contentBytesRead = 0L;
            while ((next = await context.TryReadByteAsync()) != null) {
                var next2 = next.GetValueOrDefault();

                if (Enum.IsDefined(typeof(DelimiterTag), next2)) {
                    var delimiter = (DelimiterTag) next2;
                    // Once this flag is set it stays set, so with EnsureConformance the
                    // operation-attributes delimiter must be the very first tag byte.
                    operationAttrsFound = operationAttrsFound || (delimiter == DelimiterTag.OperationAttrs);

                    if (EnsureConformance && !operationAttrsFound) {
                        throw new IPPException(StatusCode.ClientErrorBadRequest, "Operation attributes was not first tag found");
                    }

                    // The pending attribute belongs to the group that is ending, so it is
                    // committed before CurrentGroup changes.
                    context.CreateCurrentAttribute();

                    if (delimiter == DelimiterTag.EndOfAttrs) {
                        await (msg.IppAttributesReceived?.Invoke(context.BytesRead, msg) ?? Task.CompletedTask);
                        
                        if (skipContent) {
                            break;
                        }

                        // Decode content if applicable
                        if (msg is IMessageWithContent contentMessage) {
                            // Content is read straight from the stream, bypassing the context, so
                            // its size is added separately.
                            contentBytesRead = await contentMessage.ReadContentFromStream(stream);
                        }
                        break;
                    }

                    context.CurrentGroup = msg.CreateGroup(delimiter);
                }
                else {
                    if (EnsureConformance && !operationAttrsFound) {
                        throw new IPPException(StatusCode.ClientErrorBadRequest, "Operation attributes was not first tag found");
                    }

                    if (Enum.IsDefined(typeof(ValueTag), next2)) {
                        var valueTag = (ValueTag) next2;
                        await context.DecodeAttribute(valueTag);
                    }
                    else {
                        await context.DecodeAttribute(ValueTag.InvalidValueTag);
                    }
                }
            }

            if (EnsureConformance && !operationAttrsFound) {
                throw new IPPException(StatusCode.ClientErrorBadRequest, "No operation attributes found");
            }

            // This is reached when the stream ends without an end-of-attributes tag, and it
            // commits the last attribute. After a normal break it does nothing, because the
            // delimiter branch already committed.
            context.CreateCurrentAttribute();

            return context.BytesRead + contentBytesRead;
        }
    }
}

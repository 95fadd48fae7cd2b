/*
 * An HttpContent that writes an IPP message as an application/ipp body: first the encoded
 * attribute part, then the document data for messages that carry one.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace TALMEVIO.IPP
{
    public class MessageContent : HttpContent
    {
        private readonly Encoder _encoder;
        private readonly int _chunkLength;

        public MessageContent(Message msg, Encoder encoder, int chunkLength)
        {
            Message = msg;
            _encoder = encoder;
            _chunkLength = chunkLength;
            Headers.ContentType = new MediaTypeHeaderValue("application/ipp");
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // The encoded part is built fully in memory, with the chunk length as the initial
            // capacity, and written in one piece before any document data.
            using (var ms = new MemoryStream(_chunkLength))
            {
                await _encoder.Encode(ms, Message, true, _chunkLength, false);
                var bytes = ms.ToArray();
                await stream.WriteAsync(bytes);
            }

            if (Message is IMessageWithContent msgWithContent)
            {
                await msgWithContent.WriteContentToStream(stream, _chunkLength);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            try
            {
                // Blocks on the async length calculation. A result of -1 or any exception reports
                // the length as unknown, so HttpClient sends the body without a precomputed
                // Content-Length.
                length = _encoder.CalculateLength(Message).GetAwaiter().GetResult(); // IPP Encoding length
                if (length == -1)
                {
                    length = 0;
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                length = 0;
                return false;
            }
        }

        public Message Message { get; }
    }
}

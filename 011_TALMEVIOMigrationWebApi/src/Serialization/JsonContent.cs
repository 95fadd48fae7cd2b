/*
 * HTTP content that serializes its payload as JSON straight into the outgoing stream when the
 * content is sent, instead of building a string first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TALMEVIO.Migration.WebApi.Serialization
{
    /// <summary>
    /// Represents an <see cref="System.Net.Http.HttpContent"/> that will serialize an object into JSON using <see cref="Newtonsoft.Json.JsonSerializer"/>, less Microsoft "improvements".
    /// </summary>
    public class JsonContent : System.Net.Http.HttpContent
    {
        private readonly int _bufferSize;

        private readonly object _payload;
        private readonly JsonSerializer _serializer;

        public JsonContent(object payload, JsonSerializer serializer = null, int bufferSize = 1024)
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/json");

            // A null payload is rejected, with "Object" as the parameter name.
            this._payload = payload ?? throw new ArgumentNullException(typeof(object).Name);
            this._bufferSize = bufferSize;
            // Without a serializer, a default JsonSerializer is used, so the service's camel-case
            // settings are not applied.
            this._serializer = serializer ?? new JsonSerializer();
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return Task.Run(() =>
            {
                // Writes UTF-8 without a byte-order mark. leaveOpen is true, so disposing the
                // writer flushes it but leaves the transport's stream open.
                using var sw = new StreamWriter(stream, new UTF8Encoding(false), _bufferSize, true);
                _serializer.Serialize(sw, this._payload);
            });
        }

        protected override bool TryComputeLength(out long length)
        {
            // Returning false reports an unknown length, so the body is not sent with a
            // precomputed Content-Length.
            length = long.MaxValue;

            return false;
        }
    }
}

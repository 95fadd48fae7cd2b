/*
 * HTTP content that streams a payload as JSON, using the IPC serializer options and declaring an
 * application/json content type.
 */
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    public class JsonContent<TBody> : HttpContent
    {
        private readonly TBody _payload;

        public JsonContent(TBody payload)
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/json");
            _payload = payload;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // Serializes straight into the request stream, so the payload is never buffered as a
            // string.
            await JsonSerializer.SerializeAsync(stream, _payload, SystemServiceIpc.IpcSerializerOptions);
        }

        protected override bool TryComputeLength(out long length)
        {
            length = 0;
            // Reporting false marks the length as unknown, so no Content-Length is computed in
            // advance.
            return false;
        }
    }
}

/*
 * Settings and single send call of a client that exchanges requests and responses over HTTP, using
 * swappable encoder and decoder objects.
 */
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.IPP
{
    public interface IIPPClient
    {
        Encoder Encoder { get; set; }

        Decoder Decoder { get; set; }

        bool IsUsingExternalClient { get; }
        string UserAgent { get; set; }

        bool ExpectContinue { get; set; }

        bool ConnectionClose { get; set; }

        bool ValidateCertificates { get; set; }

        int ChunkLength { get; set; }

        int Timeout { get; set; }

        System.Net.Sockets.AddressFamily PreferredAddressFamily { get; set; }

        System.Action<HttpMessageHandler>? ConfigureHandlerAction { get; set; }

        /// <summary>
        /// The result is written into the response passed in rather than returned.
        /// </summary>
        System.Threading.Tasks.Task SendRequest(Request req, Response rsp, System.Threading.CancellationToken cancellationToken);
    }
}

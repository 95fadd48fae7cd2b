using System;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.OIDC
{
    /// <summary>
    /// Describes the loopback address the browser redirects to and how its replies are answered.
    /// </summary>
    public class LoopbackHttpOptions
    {
        public string WebRoot { get; set; }
        public string Hostname { get; set; } = "127.0.0.1";
        public int? Port { get; set; }
        public string Path { get; set; }
        public Func<Stream, int, Task> ResponseGenerator { get; set; }

        public string GetUri()
        {
            // if we haven't determined our port at this point, that is a bug on our side
            // (it's on us to get the right port and make sure it's consigned to the browser launcher, which needs it to form the redirect)
            if (Port == null)
                throw new InvalidOperationException("Cannot determine loopback HTTP URI until port has been set");
            var uri = new UriBuilder("http", Hostname, Port.Value, Path ?? string.Empty);
            return uri.Uri.ToString();
        }
    }
}

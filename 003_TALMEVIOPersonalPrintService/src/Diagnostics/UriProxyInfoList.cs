/*
 * Collects proxy details for a set of URIs, using the system default proxy when none is given.
 * Passwords are kept in clear text until RedactPasswords masks them all.
 */
using System.Net;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    internal class UriProxyInfoList
    {
        public List<UriProxyInfo> Uris { get; } = new();

        public void RedactPasswords()
        {
            foreach (var info in Uris)
            {
                info.RedactPassword();
            }
        }

        public void AddInfo(IEnumerable<Uri?> uris, IWebProxy? proxy = null)
        {
            proxy ??= HttpClient.DefaultProxy;

            foreach (var uri in uris)
            {
                // Null URIs are skipped, so the list may gain fewer entries than were passed.
                if (uri == null)
                {
                    continue;
                }

                // Credentials are requested for the Basic scheme; when the proxy has none, all
                // three credential fields stay null.
                var creds = proxy.Credentials?.GetCredential(uri, "Basic");
                
                Uris.Add(new UriProxyInfo
                {
                    Uri = uri,
                    ProxyUri = proxy.GetProxy(uri),
                    IsBypassed = proxy.IsBypassed(uri),
                    Domain = creds?.Domain,
                    Username = creds?.UserName,
                    Password = creds?.Password
                });
            }
        }
    }
}

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Net
{
	public static class NetUtils
	{
		public static async Task<IPHostEntry> DnsGetHostEntryIfNotIPAddressAsync(string ipAddressOrHostname, CancellationToken cancellationToken = default)
		{
			// try to parse as IP address first
			if (IPAddress.TryParse(ipAddressOrHostname, out var parsedIPAddress))
			{
				// create a host entry from the IP Address
				var hostEntry = new IPHostEntry();
				hostEntry.AddressList = new []{ parsedIPAddress };
				hostEntry.Aliases     = Array.Empty<string>();
				hostEntry.HostName    = ipAddressOrHostname;

				return hostEntry;
			}

			// else try to resolve it as an FQDN or hostname
			var entry = await Dns.GetHostEntryAsync(ipAddressOrHostname, cancellationToken).ConfigureAwait(false);
			return entry;
		}
	}
}

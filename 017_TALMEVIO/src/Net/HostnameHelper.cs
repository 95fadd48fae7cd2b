using System;
using System.Net;
using System.Net.NetworkInformation;

namespace TALMEVIO.Net
{
	public static class HostnameHelper
	{
		public static string GetLocalMachineFQDN()
		{
			// DomainName may be empty, in which case the result is the host name followed by a
			// trailing dot.
			string? domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
			string hostName = Dns.GetHostName();

			domainName = "." + domainName;
			// Without this check a host name that already contains the domain would get it twice.
			if (!hostName.EndsWith(domainName))  // if hostname does not already include domain name
			{
				hostName += domainName;   // add the domain name part
			}

			return hostName;                  // return the fully qualified name
		}
	}
}

/*
 * Holds the outcome of a DNS lookup: a host name, or an error message.
 */
namespace TALMEVIO.SNMP
{
	public class DnsLookupResult
	{
		/// <summary>
		/// Left null on failure, and ScanIP treats a null or empty name as a failure.
		/// </summary>
		public string HostName { get; set; }

		public string Error { get; set; }
	}
}

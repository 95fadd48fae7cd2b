using System;
using System.Collections.Concurrent;
using System.Net;

namespace TALMEVIO.Net
{
	/// <summary>
	/// Remembers which resolved address last won a connection race for a name and port. The
	/// dictionary is static, so every instance shares the same entries.
	/// </summary>
	public class DefaultPreferredAddressCache : IPreferredAddressCache
	{
		/// <summary>
		/// Replaceable clock, so tests can move time forward and expire entries.
		/// </summary>
		public Func<DateTime> DateTimeFunc { get; set; } = () => DateTime.UtcNow;

		// Set timeout on the cache after which requests will be performed to get the optimal IP address
		public TimeSpan CacheTime { get; set; } = TimeSpan.FromMinutes(10);

		private sealed class AddressCacheEntry
		{
			public IPAddress Address { get; }

			public DateTime CacheTime { get; set; }

			public AddressCacheEntry(IPAddress address, DateTime cacheTime)
			{
				Address = address;
				CacheTime = cacheTime;
			}
		}

		private static readonly ConcurrentDictionary<string, AddressCacheEntry> Cache = new ConcurrentDictionary<string, AddressCacheEntry>();

		/// <summary>
		/// Get a cached preferred IP address for this DNS name and port. Returns NULL if one does not exist.
		/// </summary>
		/// <param name="dnsName">DNS name to request preferred IP address for</param>
		/// <param name="port">Port</param>
		/// <returns>Preferred IP address or NULL</returns>
		public IPAddress? GetPreferredAddress(string dnsName, int port)
		{
			var key = GetKey(dnsName, port);
			// A stale entry is removed here on read, so an expired address is never handed back.
			if (!Cache.TryGetValue(GetKey(dnsName, port), out var entry))
			{
				return null;
			}

			// Entries older than CacheTime are dropped. With the 10 minute default, an entry set
			// at 12:00 is still returned at 12:10 and dropped after that.
			if ((DateTimeFunc() - entry.CacheTime) > CacheTime)
			{
				// Cached IP address entry has expired, remove it
				Cache.TryRemove(key, out _);
				return null;
			}

			return entry.Address;
		}

		/// <summary>
		/// Set the preferred IP address for a specific DNS name and port
		/// </summary>
		/// <param name="dnsName">DNS name that was used to lookup several possible IP addresses</param>
		/// <param name="port"></param>
		/// <param name="address">Preferred IP address for the DNS name and port</param>
		public void SetPreferredAddress(string dnsName, int port, IPAddress address)
		{
			var key = GetKey(dnsName, port);
			var nowTime = DateTimeFunc();

			// An existing entry is replaced, so both its address and its time are updated.
			// A new winner takes effect at once.
			Cache.AddOrUpdate(
				key,
				_ => new AddressCacheEntry(address, nowTime),
				(_, existing) => new AddressCacheEntry(address, nowTime));
		}

		private static string GetKey(string dnsName, int port)
		{			
			// Null or empty names throw, so neither get nor set can key on an empty name.
			if (string.IsNullOrEmpty(dnsName)) throw new ArgumentException("Invalid DNS name");
			return $"{dnsName}:{port}";
		}

	}
}

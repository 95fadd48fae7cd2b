/*
 * Represents an inclusive range of IPv4 or IPv6 addresses from Start to Stop, built directly or
 * from CIDR notation. CIDR input is split into address and prefix bits, and the address is then
 * masked: clearing the host bits gives Start and setting them gives Stop. IPv4 values go through a
 * big-endian uint so they can be compared and counted as numbers. IPv6 values go through
 * RawIPv6Address, which holds separate high and low 64-bit halves. Counting and enumeration both
 * check Valid first and throw on an invalid range.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using TALMEVIO.DataTypes;

namespace TALMEVIO.Net
{
	/// <summary>
	/// IP Address range
	/// </summary>
	public class IPAddressRange
	{
		public IPAddress? Start { get; set; }
		public IPAddress? Stop { get; set; }
	
		/// <summary>
		/// True only when Start and Stop are both set, share the IPv4 or IPv6 family, and Start is
		/// numerically not above Stop. A single-address range with Start equal to Stop is valid.
		/// </summary>
		public bool Valid
		{
			get
			{
				if (Start == null || Stop == null || Start.AddressFamily != Stop.AddressFamily)
				{
					return false;
				}

				var family = Start.AddressFamily;
				switch (family)
				{
					case AddressFamily.InterNetwork:
					{
						var startValue = GetIPv4AddressAsUInt(Start);
						var stopValue  = GetIPv4AddressAsUInt(Stop);
						return startValue <= stopValue;
					}
					case AddressFamily.InterNetworkV6:
					{
						var startValue = new RawIPv6Address(Start);
						var stopValue  = new RawIPv6Address(Stop);
						return startValue.CompareTo(stopValue) <= 0;
					}
					default:
					{
						return false;
					}
				}
			}
		}

		public static IPAddressRange FromCIDRString(string cidr)
		{
			if (string.IsNullOrEmpty(cidr))
			{
				throw new ArgumentException("CIDR string cannot be null or empty");
			}

			var slash = cidr.IndexOf('/');
			if (slash == -1)
			{
				throw new ArgumentException("No / found in CIDR string");
			}

			if (slash == cidr.Length - 1)
			{
				throw new ArgumentException("No bits specified after / in CIDR string");
			}

			var addr = cidr.Substring(0, slash);
			
			if (!uint.TryParse(cidr.AsSpan(slash + 1), out var bits))
			{
				throw new ArgumentException("Invalid bits specified after / in CIDR string");
			}

			if (!IPAddress.TryParse(addr, out var ipAddress))
			{
				throw new ArgumentException("Invalid IP address specified in CIDR string");
			}

			return FromCIDR(ipAddress, bits);
		}

		/// <summary>
		/// The upper limit on bits is checked per family in the two helpers. Any family other than
		/// IPv4 or IPv6 throws NotImplementedException.
		/// </summary>
		public static IPAddressRange FromCIDR(IPAddress network, uint bits)
		{
			switch (network.AddressFamily)
			{
				case AddressFamily.InterNetwork:
					return FromCIDRv4(network, bits);
				case AddressFamily.InterNetworkV6:
					return FromCIDRv6(network, bits);
				default:
					throw new NotImplementedException("Only IPv4 or IPv6 CIDRs are supported");
			}
		}

		private static IPAddressRange FromCIDRv4(IPAddress network, uint bits)
		{
			if (bits > 32)
			{
				throw new ArgumentException("CIDR bits cannot exceed 32 for an IPv4 address");
			}

			var ip = GetIPv4AddressAsUInt(network);
			// C# takes a uint shift count modulo 32, so shifting right by 32 would act as a shift
			// by 0. For that reason /32 is special-cased. For /0 the mask is 0, which spans the
			// whole IPv4 space.
			var mask = bits == 32 ? UInt32.MaxValue : ~(UInt32.MaxValue >> (Int32)bits);

			var first = ip & mask;
			// mask ^ MaxValue is the host-bit part. For /24 it is 0x000000FF, so the last address
			// ends in .255.
			var last = ip | (mask ^ UInt32.MaxValue);

			var range = new IPAddressRange()
			{
				Start = GetIPv4AddressFromUInt(first),
				Stop = GetIPv4AddressFromUInt(last)
			};

			return range;
		}

		private static IPAddressRange FromCIDRv6(IPAddress network, uint bits)
		{
			if (bits > 128)
			{
				throw new ArgumentException("CIDR bits cannot exceed 128 for an IPv6 address");
			}

			var rawAddress = new RawIPv6Address(network);
			RawIPv6Address start = new RawIPv6Address();
			RawIPv6Address stop = new RawIPv6Address();

			// high and low start out as host-bit masks for the upper and lower 64-bit halves. They
			// are inverted into network masks after the branches below.
			var high = UInt64.MaxValue;
			var low = UInt64.MaxValue;

			if (bits != 0)
			{
				// The cases are split because a ulong shift by 64 would act as a shift by 0. For
				// /64, only the high half is inverted to all network bits, and low stays all host
				// bits.
				if (bits == 128)
				{
					high = 0;
					low = 0;
				}
				else if (bits > 64)
				{
					high = 0;
					// Example: for /96, low = MaxValue >> 32, so the lower 32 bits of the low half
					// are host bits.
					low = (UInt64) (UInt64.MaxValue >> ((Int32) bits - 64));
				}
				else if (bits < 64)
				{
					high = UInt64.MaxValue >> (Int32) bits;
					// When bits is below 64, every bit of the low half is a host bit. The two
					// shifts together set all 64 bits.
					low = (ulong) (UInt64.MaxValue >> (Int32) bits | UInt64.MaxValue << (64 - (Int32) bits));
				}
				else
				{
					high = 0;
				}
			}

			high = ~high;
			low = ~low;

			start.Value.HighBits = rawAddress.Value.HighBits & high;
			start.Value.LowBits = rawAddress.Value.LowBits & low;
			stop.Value.HighBits = rawAddress.Value.HighBits | (high ^ UInt64.MaxValue);
			stop.Value.LowBits = rawAddress.Value.LowBits | (low ^ UInt64.MaxValue);

			var range = new IPAddressRange()
			{
				Start = start.ToIPAddress(),
				Stop = stop.ToIPAddress(),
			};

			return range;
		}
		
		/// <summary>
		/// Return the number of addresses in the range. Introduced to help slow enumeration of all of IPv6
		/// </summary>
		/// <returns>The number of addresses in the range</returns>
		/// <exception cref="InvalidOperationException">Thrown when trying to retrieve address count for an invalid range</exception>
		/// <exception cref="OverflowException">Thrown when a range has more than ulong.MaxValue addresses</exception>
		/// <exception cref="NotSupportedException">Thrown when trying to count the addresses in a range with an unsupported AddressFamily</exception>
		public ulong GetNumberOfAddressesInRange()
		{
			if (!Valid)
			{
				throw new InvalidOperationException("Cannot retrieve number of addresses for an invalid IP range");
			}

			var family = Start!.AddressFamily;
			switch (family)
			{
				case AddressFamily.InterNetwork:
					var startValue = GetIPv4AddressAsUInt(Start);
					var stopValue  = GetIPv4AddressAsUInt(Stop!);
					// Adding 1UL widens the sum to ulong, so the full IPv4 space counts to
					// 4294967296 without wrapping. Example: a /24 gives 0xC0A801FF + 1 -
					// 0xC0A80100 = 256.
					return (stopValue + 1UL) - startValue;
				case AddressFamily.InterNetworkV6:
					var startAddr = new RawIPv6Address(Start);
					var stopAddr  = new RawIPv6Address(Stop!);
					// Stop is incremented so that the difference is the inclusive count. A nonzero
					// high half means the count does not fit in a ulong.
					stopAddr.Increment();
					var difference = stopAddr.Value.Subtract(startAddr.Value);
					if (difference.HighBits != 0)
					{
						throw new OverflowException("More than ulong.MaxValue addresses in range");
					}

					return difference.LowBits;
				default:
					throw new NotSupportedException("Can only retrieve number of addresses in IPv4 or IPv6 ranges");
			}
		}

		/// <summary>
		/// Returns an enumeration of all the IP addresses in the range
		/// </summary>
		/// <returns>An enumerator that iterates from start to stop</returns>
		/// <exception cref="InvalidOperationException">Thrown when trying to iterate an invalid range</exception>
		public IEnumerable<IPAddress> ToAddressList()
		{
			// This is an iterator, so the Valid check and its exception run on the first MoveNext,
			// not when ToAddressList is called.
			if (!Valid)
			{
				throw new InvalidOperationException("Cannot retrieve address list for an invalid IP range");
			}

			var family = Start!.AddressFamily;
			switch (family)
			{
				case AddressFamily.InterNetwork:
					var startAddr  = GetIPv4AddressAsUInt(Start!);
					var stopAddr   = GetIPv4AddressAsUInt(Stop!);
					for (var ip = startAddr; ip <= stopAddr; ip++)
					{
						yield return GetIPv4AddressFromUInt(ip);
						if (ip == stopAddr)
						{
							break;
						}
					}
					break;
				case AddressFamily.InterNetworkV6:
					var current = new RawIPv6Address(Start!);
					var stop    = new RawIPv6Address(Stop!);
					while (current.CompareTo(stop) <= 0)
					{
						yield return current.ToIPAddress();
						current.Increment();
					}
					break;
			}
		}
		
		public static UInt32 GetIPv4AddressAsUInt(IPAddress address_)
		{
			if (address_ == null)
			{
				throw new ArgumentNullException(nameof(address_), "Address cannot be null.");
			}

			if (address_.AddressFamily != AddressFamily.InterNetwork)
			{
				throw new InvalidOperationException("Cannot convert a non-IPv4 address to a uint");
			}
			
			Byte[] bytes = address_.GetAddressBytes();
			if (bytes.Length != 4)
			{
				throw new InvalidOperationException("cannot convert a supposed IPv4 address to a uint because its GetAddressBytes() method did not return 4 bytes");
			}
			
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			
			return BitConverter.ToUInt32(bytes, 0);
		}
		
		/// <summary>
		/// This is the inverse of GetIPv4AddressAsUInt: the value's bytes are put back into network
		/// order before the IPAddress is built.
		/// </summary>
		public static IPAddress GetIPv4AddressFromUInt(UInt32 ip_)
		{
			Byte[] bytes = BitConverter.GetBytes(ip_);
			
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			
			return new IPAddress(bytes);
		}
	}
}

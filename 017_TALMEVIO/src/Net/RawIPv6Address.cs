using System;
using System.Net;
using System.Net.Sockets;
using UInt128 = TALMEVIO.DataTypes.UInt128;

namespace TALMEVIO.Net
{
	/// <summary>
	/// An IPv6 address as a 128-bit number, so ranges can be compared, counted and walked. The
	/// address bytes are in network order, so the first 8 bytes are the high bits. The scope ID is
	/// not kept.
	/// </summary>
	public struct RawIPv6Address : IComparable<RawIPv6Address>
	{
		/// <summary>
		/// A field, not a property, so callers can set HighBits and LowBits in place.
		/// </summary>
		public UInt128 Value;

		public RawIPv6Address(IPAddress address_)
		{
			if (address_ == null)
			{
				throw new ArgumentNullException(nameof(address_), "Address cannot be null.");
			}

			if (address_.AddressFamily != AddressFamily.InterNetworkV6)
			{
				throw new InvalidOperationException("Cannot convert a non-IPv6 address to a 128-bit value");
			}

			Value = new UInt128();
			Value.FromBytes(address_.GetAddressBytes(), false);
		}

		public int CompareTo(RawIPv6Address other_)
		{
			return Value.CompareTo(other_.Value);
		}

		/// <summary>
		/// Moves to the next address; throws OverflowException past ffff:...:ffff.
		/// </summary>
		public void Increment()
		{
			Value.Increment();
		}

		public IPAddress ToIPAddress()
		{
			return new IPAddress(Value.ToBytes(false));
		}
	}
}

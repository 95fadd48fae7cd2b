using System;
using System.Collections.Generic;
using System.Net;

namespace TALMEVIO.Net;

/// <summary>
/// Holds a dotted netmask. Construction fails on invalid input, but a failed SetNetmask keeps the
/// previous value.
/// </summary>
public class Netmask
{
	private IPAddress? _netmask;

	/// <summary>
	/// The default netmask is 255.255.255.0
	/// </summary>
	public Netmask()
	{
		_netmask = IPAddress.Parse("255.255.255.0");
	}

	/// <summary>
	/// Create a netmask class instance
	/// </summary>
	/// <param name="netmask">Netmask to use</param>
	/// <exception cref="ArgumentException">Thrown when netmask is invalid</exception>
	public Netmask(string netmask)
	{
		if (!SetNetmask(netmask))
		{
			throw new ArgumentException($"{netmask} is not a valid netmask", nameof(netmask));
		}
	}
	
	/// <summary>
	/// Create a netmask class instance
	/// </summary>
	/// <param name="netmask">Netmask to use</param>
	/// <exception cref="ArgumentException">Thrown when netmask is invalid</exception>
	public Netmask(IPAddress netmask)
	{
		if (!SetNetmask(netmask.ToString()))
		{
			throw new ArgumentException($"{netmask} is not a valid netmask", nameof(netmask));
		}
	}

	/// <summary>
	/// Returns the IPAddress type containing this netmask
	/// </summary>
	/// <returns>The netmask in the form of an IPAddress</returns>
	public IPAddress? GetNetmask()
	{
		return _netmask;
	}

	/// <summary>
	/// Set a particular netmask rather than using the default
	/// </summary>
	/// <param name="netmask">netmask to set</param>
	/// <returns>True on success, false on failure</returns>
	public bool SetNetmask(string netmask)
	{
		var validNetmask = Validate(netmask);
		if (validNetmask != null)
		{
			_netmask = validNetmask;
		}
		
		return validNetmask != null;
	}

	public override string ToString()
	{
		return _netmask?.ToString() ?? "INVALID_NETMASK";
	}

	/// <summary>
	/// Validate a netmask string passed in
	/// </summary>
	/// <param name="netmask">netmask to validate</param>
	/// <returns>the parsed netmask if it looks valid, null otherwise. Does not check whether it is a valid netmask type (class A, B, C etc.)</returns>
	public static IPAddress? Validate(string netmask)
	{
		// TryParse also accepts IPv6 text, and every octet of such an address is checked in the
		// same way.
		if (!IPAddress.TryParse(netmask, out var netmaskAddr))
		{
			return null;
		}

		// These are the only byte values whose set bits are contiguous from the left.
		List<byte> validNetmaskValues = new List<byte>()
		{
			255,
			254,
			252,
			248,
			240,
			224,
			192,
			128,
			0,
		};

		// netmask bits
		var octets = netmaskAddr.GetAddressBytes();
		bool allZerosAlreadyProcessed = false;
		foreach (var octet in octets)
		{
			// if netmask octet is not in the above list of valid netmask values
			if (!validNetmaskValues.Contains(octet))
			{
				return null;
			}

			// invalid if one of the octets is non-zero following an octet with only zeros
			if (allZerosAlreadyProcessed && octet != 0)
			{
				return null;
			}

			if (octet < 255)
			{
				allZerosAlreadyProcessed = true;
			}
		}

		return netmaskAddr; // valid
	}


	/// <summary>
	/// These defaults are built during static initialization and go through the same validation as
	/// user input.
	/// </summary>
	public static readonly Netmask ClassADefault = new Netmask("255.0.0.0");
	public static readonly Netmask ClassBDefault = new Netmask("255.255.0.0");
	public static readonly Netmask ClassCDefault = new Netmask("255.255.255.0");
}

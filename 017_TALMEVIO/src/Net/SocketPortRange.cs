/*
 * An inclusive local port range from 0 to 65535 with Min no greater than Max, whose ports are
 * yielded lazily in ascending order.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Net;

public class SocketPortRange
{
	public SocketPortRange(int min, int max)
	{
		Min = min;
		Max = max;
		if (Min > Max)
		{
			throw new ArgumentOutOfRangeException("min", "Min port cannot be > max");
		}
		if (Min < 0 || Min > 65535)
		{
			throw new ArgumentOutOfRangeException("min", "Min port must be 1 to 65535");
		}
		if (Max < 0 || Max > 65535)
		{
			throw new ArgumentOutOfRangeException("min", "Max port must be 1 to 65535");
		}
	}
	public int Min { get; }
	public int Max { get; }

	public IEnumerable<int> GetPortsInRange()
	{
		for (int i = Min; i <= Max; i++)
		{
			yield return i;
		}
	}
}

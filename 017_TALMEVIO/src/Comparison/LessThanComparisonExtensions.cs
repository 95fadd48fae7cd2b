/*
 * Turns a LessThanComparison value into a less-than or less-than-or-equal test built on
 * Comparer<T>.Default.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Comparison
{
	public static class LessThanComparisonExtensions
	{
		public static Func<T, T, bool> ToFunc<T>(this LessThanComparison comparison)
			where T : IComparable
		{
			switch (comparison)
			{
				case LessThanComparison.LessThan:
					return (v1, v2) => Comparer<T>.Default.Compare(v1, v2) < 0;
				case LessThanComparison.LessThanOrEqualTo:
					return (v1, v2) => Comparer<T>.Default.Compare(v1, v2) <= 0;
				default:
					// Any other enum value throws.
					throw new ArgumentOutOfRangeException(nameof(comparison), comparison, null);
			}
		}

		/// <summary>
		/// Builds a fresh delegate on every call, so keep ToFunc's result when comparing many
		/// times.
		/// </summary>
		public static bool Compare<T>(this LessThanComparison comparison, T value1, T value2)
			where T : IComparable
		{
			return comparison.ToFunc<T>()(value1, value2);
		}
	}
}

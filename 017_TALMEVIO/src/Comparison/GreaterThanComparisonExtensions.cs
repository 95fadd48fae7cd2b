using System;
using System.Collections.Generic;

namespace TALMEVIO.Comparison;

public static class GreaterThanComparisonExtensions
{
    public static Func<T, T, bool> ToFunc<T>(this GreaterThanComparison comparison) where T: IComparable
    {
        return comparison switch
        {
            GreaterThanComparison.GreatThan          => (v1, v2) => Comparer<T>.Default.Compare(v1,v2) > 0,
            GreaterThanComparison.GreatThanOrEqualTo => (v1, v2) => Comparer<T>.Default.Compare(v1,v2) >= 0,
            _                                        => throw new ArgumentOutOfRangeException(nameof(comparison), comparison, null)
        };
    }
    
    public static bool Compare<T>(this GreaterThanComparison comparison, T value1, T value2) where T: IComparable
    {
        return comparison.ToFunc<T>().Invoke(value1, value2);
    }
}

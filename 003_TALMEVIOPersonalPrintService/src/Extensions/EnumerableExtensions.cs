/*
 * Projects a sequence into a list, returning an empty list for a null source and, by default,
 * dropping null results. The projection runs once per element when the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class EnumerableExtensions
{
    public static List<TResult> ToTransformedList<TSource, TResult>(
        this IEnumerable<TSource> source,
        Func<TSource, TResult> func,
        bool excludeNulls = true)
        where TResult : class
    {
        if (source == null)
        {
            return [];
        }

        var collection = source.Select(func);
        if (excludeNulls)
        {
            collection = collection.Where(r => r != null);
        }

        return collection.ToList();
    }
}

/*
 * Copies each public property of the source onto a writable public property of the same name in
 * dest, and returns dest.
 */
using System.Linq;
using System.Reflection;

namespace TALMEVIO.Migration.WebApi.Extensions
{
    public static class ObjectExtension
    {
        public static TDest CopyProperties<TSource, TDest>(this TSource source, TDest dest)
            where TSource : class
            where TDest : class
        {
            // Properties come from the compile-time TSource and TDest, not the runtime types, so
            // members only on a derived class are skipped.
            var sourceProps = typeof(TSource).GetProperties();

            foreach (var property in sourceProps)
            {
                var pi = (from x in typeof(TDest).GetProperties()
                          where x.Name == property.Name && x.CanWrite
                          select x).FirstOrDefault();

                pi?.SetValue(dest, property.GetValue(source, null), null);
            }

            return dest;
        }
    }
}

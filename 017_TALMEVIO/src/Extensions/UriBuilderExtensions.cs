/*
 * Fluent helpers that change a UriBuilder in place and return it for chaining. The path helpers
 * append segments with one slash at the join, and the query helpers append or merge URL-encoded
 * name=value pairs. Null arguments raise ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TALMEVIO.Extensions
{
    public static class UriBuilderExtensions
    {
        public static UriBuilder WithPath(this UriBuilder builder, string path)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            
            // Example: Path "/api/" plus "v1/x" becomes "/api/v1/x"; an empty path leaves a
            // trailing slash.
            builder.Path = builder.Path.TrimEnd('/') + '/' + path.TrimStart('/');
            return builder;
        }
        
        public static UriBuilder WithPaths(this UriBuilder builder, IEnumerable<string> paths)
        {
            builder.WithPaths(paths.ToArray());

            return builder;
        }

        public static UriBuilder WithPaths(this UriBuilder builder, params string[] paths)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (paths == null)
                throw new ArgumentNullException(nameof(paths));

            if (paths.Length != 0)
                builder.Path = builder.Path.TrimEnd('/') + '/' + string.Join("/", paths);

            return builder;
        }

        public static UriBuilder WithParameter(this UriBuilder builder, string name, string value)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // Query includes its leading '?', so it is stripped before appending; example: "?a=1"
            // plus ("b", "x y") gives "a=1&b=x+y".
            string query = string.IsNullOrWhiteSpace(builder.Query) ? "" : builder.Query.TrimStart('?') + "&";
            query += WebUtility.UrlEncode(name) + "=" + WebUtility.UrlEncode(value);
            builder.Query = query;

            return builder;
        }

        public static UriBuilder WithParameters(this UriBuilder builder, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            string query = string.IsNullOrWhiteSpace(builder.Query) ? "" : builder.Query.TrimStart('?') + "&";
            // An empty parameters sequence still leaves a trailing '&' when a query already
            // exists.
            query += string.Join("&", from p in parameters select WebUtility.UrlEncode(p.Key) + '=' + WebUtility.UrlEncode(p.Value));
            builder.Query = query;

            return builder;
        }

        /// <summary>
        /// Sets provided parameters, overriding existing parameters with same names.
        /// </summary>
        public static UriBuilder WithOverriddenParameters(this UriBuilder builder, IEnumerable<Tuple<string, string>> parameters)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // The default string comparer orders the keys, so the rebuilt query is sorted by name
            // rather than kept in its original order.
            var sr = new SortedDictionary<string, string>();
            if (builder.Query.Length > 1)
            {
                var p = builder.Query.Substring(1).Split('&');
                foreach (var x in p)
                {
                    var kv = x.Split(new[] {'='}, 2);
                    // Existing keys are decoded but existing values stay encoded, so only keys are
                    // re-encoded on output; a bare name gets an empty value, and the last
                    // duplicate wins.
                    sr[WebUtility.UrlDecode(kv[0])] = kv.Length == 1 ? string.Empty : kv[1];
                }
            }

            foreach (var q in parameters)
            {
                // New values are encoded here and replace existing ones of the same name:
                // "?b=2&a=1" with ("b","3") becomes "a=1&b=3".
                sr[q.Item1] = WebUtility.UrlEncode(q.Item2);
            }

            builder.Query = string.Join("&", sr.Select(entry => WebUtility.UrlEncode(entry.Key) + "=" + entry.Value));
            return builder;
        }
    }
}

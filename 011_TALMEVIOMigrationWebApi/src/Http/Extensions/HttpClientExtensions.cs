/*
 * Adds a User-Agent entry of the form AssemblyName/InformationalVersion to the client's default
 * headers and returns the client for chaining.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using TALMEVIO.Extensions;

namespace TALMEVIO.Migration.WebApi.Http.Extensions
{
    public static class HttpClientExtensions
    {
        public static HttpClient WithAssemblyAgentString(this HttpClient client, Assembly assembly)
        {
            client.DefaultRequestHeaders.UserAgent.ParseAdd($"{assembly.GetName().Name}/{assembly.GetInformationalVersion()}");
            return client;
        }
    }
}

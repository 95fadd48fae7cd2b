/*
 * Defines an exception that can carry an optional HTTP status code along with the usual message
 * and inner exception.
 */
using System;
using System.Net;

namespace TALMEVIO.Migration.WebApi.Client.Exception
{
    /// <summary>
    /// The base is written as System.Exception because, inside this namespace, a bare Exception
    /// would resolve to the enclosing namespace segment.
    /// </summary>
    public class ServiceClientException : System.Exception
    {
        /// <summary>
        /// Stays null unless code in the same assembly sets it, since no constructor assigns it.
        /// </summary>
        public HttpStatusCode? StatusCode { get; internal set; }

        public ServiceClientException()
        {
        }

        public ServiceClientException(string message) : base(message)
        {
        }

        public ServiceClientException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}

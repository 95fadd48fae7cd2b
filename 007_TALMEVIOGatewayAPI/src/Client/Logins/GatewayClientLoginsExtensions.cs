/*
 * Exposes the gateway's login endpoints as extension methods on IGatewayClient, and each method is
 * a single collection GET through GetObjectsAsync. Two methods list user or device logins and can
 * add query parameters from a masking object. The other three look up the grants, devices or users
 * for one subject, which goes into the route path. The methods share no state and can be called in
 * any order.
 */
using TALMEVIO.Gateway.API.Models.Logins;
using TALMEVIO.Http;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.Logins
{
    public static class GatewayClientLoginsExtensions
    {
        /// <summary>
        /// A null masking gives a null query-parameter argument through the null-conditional call,
        /// so no masking filters come from it.
        /// </summary>
        public static Task<IEnumerable<UserLogin>> GetUserLoginsAsync(this IGatewayClient client,
            UserLoginsMasking masking = null, CancellationToken cancellationToken = default)
        {
            return client.GetObjectsAsync<UserLogin>("/api/logins/user", masking?.ToQueryParams(), cancellationToken);
        }

        public static Task<IEnumerable<UserLoginGrant>> GetUserLoginGrantsAsync(this IGatewayClient client, string subject, CancellationToken cancellationToken = default)
        {
            // Only null and empty strings are rejected; a whitespace-only subject passes this
            // check and reaches the path.
            if (string.IsNullOrEmpty(subject))
            {
                throw new ArgumentException("Missing required user subject", nameof(subject));
            }
            // Replace puts the subject text in as it stands, so subject "abc" gives the route
            // /api/logins/user/abc/grant.
            return client.GetObjectsAsync<UserLoginGrant>("/api/logins/user/{subject}/grant".Replace("{subject}", subject), cancellationToken: cancellationToken);
        }

        public static Task<IEnumerable<UserLoginDevice>> GetUserLoginDevicesAsync(this IGatewayClient client, string subject, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(subject))
            {
                throw new ArgumentException("Missing required user subject", nameof(subject));
            }
            return client.GetObjectsAsync<UserLoginDevice>("/api/logins/user/{subject}/device".Replace("{subject}", subject), cancellationToken: cancellationToken);
        }

        public static Task<IEnumerable<DeviceLogin>> GetDeviceLoginsAsync(this IGatewayClient client,
            UserLoginsMasking masking = null, CancellationToken cancellationToken = default)
        {
            return client.GetObjectsAsync<DeviceLogin>("/api/logins/device", masking?.ToQueryParams(), cancellationToken);
        }

        /// <summary>
        /// This uses the same subject rule as the user lookups above, but the error message names a
        /// device subject.
        /// </summary>
        public static Task<IEnumerable<DeviceLoginUser>> GetDeviceLoginUsersAsync(this IGatewayClient client, string subject, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(subject))
            {
                throw new ArgumentException("Missing required device subject", nameof(subject));
            }
            return client.GetObjectsAsync<DeviceLoginUser>("/api/logins/device/{subject}/user".Replace("{subject}", subject), cancellationToken: cancellationToken);
        }
    }
}

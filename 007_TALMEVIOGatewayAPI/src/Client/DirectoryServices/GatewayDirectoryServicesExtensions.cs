using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.DirectoryServices
{
    /// <summary>
    /// Provides extension functions for working with directory services.
    /// </summary>
    public static class GatewayDirectoryServicesExtensions
    {

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="masking">Information on what data to mask from the response</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesUser"/></returns>
        public static async Task<IEnumerable<DirectoryServicesUser>> GetDirectoryServicesUsersAsync(this IGatewayClient client, DirectoryServicesObjectMasking masking = default(DirectoryServicesObjectMasking), CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null masking argument is replaced with a default instance, so the query parameters
            // always come from a non-null masking object and the call needs no null check of its
            // own.
            masking ??= new DirectoryServicesObjectMasking();

            // All users come from the same collection endpoint as group members; only the query
            // string narrows or masks the result.
            IEnumerable<DirectoryServicesUser> users = await client.GetObjectsAsync<DirectoryServicesUser>("/api/directory/user", masking.ToQueryParams(), cancellationToken).ConfigureAwait(false);
            return users;
        }

        /// <summary>
        /// Gets group users.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="group">The group id.</param>
        /// <param name="limit">The maximum number of users to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesUser"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<IEnumerable<DirectoryServicesUser>> GetDirectoryServicesGroupUsersAsync(this IGatewayClient client, string group, int? limit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty group id is rejected before any request is built, because without a
            // group filter this call would hit the same endpoint as the unfiltered user listing.
            if (string.IsNullOrEmpty(group)) throw new ArgumentException("Must specify a group", nameof(group));

            // The group id is passed as a query parameter rather than a path segment, so it is not
            // escaped here; the query builder in the client is relied on to encode it.
            var queryParams = new List<KeyValuePair<string, string?>>
            {
                new KeyValuePair<string, string?>("group", group)
            };

            // The limit parameter is sent only when a value is given, so the server applies its
            // own default when it is absent. For example, a limit of 50 adds "limit=50".
            if (limit != null)
            {
                queryParams.Add(new KeyValuePair<string, string?>("limit", limit.ToString()));
            }


            // This targets the same path as the unfiltered user listing; the "group" parameter
            // alone decides that only members of that group are returned.
            IEnumerable<DirectoryServicesUser> users = await client.GetObjectsAsync<DirectoryServicesUser>("/api/directory/user", queryParams, cancellationToken).ConfigureAwait(false);
            return users;
        }

        /// <summary>
        /// Gets a user by unique id.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="id">The user id.</param>
        /// <param name="includeGroups">A value indicating whether to include groups for the user.</param>
        /// <param name="groupLimit">The maximum number of groups to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesUser"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<DirectoryServicesUser> GetDirectoryServicesUserByIdAsync(this IGatewayClient client, string id, bool includeGroups = false, int? groupLimit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty id is rejected here, because an empty value would produce the path
            // "/api/directory/user/id=", which is not a lookup by id.
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("Must specify an id", nameof(id));

            var queryParams = new List<KeyValuePair<string, string?>>();
            // The group limit only applies when groups are requested, so it is ignored unless
            // includeGroups is true.
            if (includeGroups)
            {
                queryParams.Add(new KeyValuePair<string, string?>("includeGroups", "true"));

                if (groupLimit != null)
                {
                    queryParams.Add(new KeyValuePair<string, string?>("groupLimit", groupLimit.ToString()));
                }
            }

            // The id is placed in the path, so reserved characters must be escaped. For example,
            // "a/b c" becomes "a%2Fb%20c" and still addresses a single segment.
            var escapedId = Uri.EscapeDataString(id);

            // The lookup key is encoded in the path as "id=<value>", not as a query parameter,
            // which separates this route from the username and UPN lookups.
            DirectoryServicesUser? user = await client.GetObjectAsync<DirectoryServicesUser>($"/api/directory/user/id={escapedId}", queryParams, cancellationToken).ConfigureAwait(false);
            return user;
        }

        /// <summary>
        /// Gets user by username.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="username">The username.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesUser"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<DirectoryServicesUser> GetDirectoryServicesUserByUsernameAsync(this IGatewayClient client, string username, CancellationToken cancellationToken = default)
        {
            // A null or empty username is rejected, because an empty value would leave the path
            // ending in "username=".
            if (string.IsNullOrEmpty(username)) throw new ArgumentException("Must specify a username", nameof(username));

            // Usernames can contain characters such as a backslash or a space, so they are escaped
            // before being placed in the path.
            var escapedUsername = Uri.EscapeDataString(username);

            // No query parameters are needed here; null is passed instead of an empty list.
            DirectoryServicesUser? user = await client.GetObjectAsync<DirectoryServicesUser>($"/api/directory/user/username={escapedUsername}", null, cancellationToken).ConfigureAwait(false);
            return user;
        }

        /// <summary>
        /// Gets user by user principal name (UPN).
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="upn">The user principal name.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesUser"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<DirectoryServicesUser> GetDirectoryServicesUserByUpnAsync(this IGatewayClient client, string upn, CancellationToken cancellationToken = default)
        {
            // A null or empty UPN is rejected, because an empty value would leave the path ending
            // in "upn=".
            if (string.IsNullOrEmpty(upn)) throw new ArgumentException("Must specify a upn", nameof(upn));

            // UPNs contain "@", which is escaped to "%40" so the value stays within one path
            // segment.
            var escapedUsername = Uri.EscapeDataString(upn);

            DirectoryServicesUser? user = await client.GetObjectAsync<DirectoryServicesUser>($"/api/directory/user/upn={escapedUsername}", null, cancellationToken).ConfigureAwait(false);
            return user;
        }

        /// <summary>
        /// Gets all groups.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="masking">Information on what data to mask from the response</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesGroup"/></returns>
        public static async Task<IEnumerable<DirectoryServicesGroup>> GetDirectoryServicesGroupsAsync(this IGatewayClient client, DirectoryServicesObjectMasking masking = default(DirectoryServicesObjectMasking), CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null masking argument is replaced with a default instance, just as in the user
            // listing.
            masking ??= new DirectoryServicesObjectMasking();

            IEnumerable<DirectoryServicesGroup> groups = await client.GetObjectsAsync<DirectoryServicesGroup>("/api/directory/group", masking.ToQueryParams(), cancellationToken).ConfigureAwait(false);
            return groups;
        }

        /// <summary>
        /// Gets user groups.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="user">The user id.</param>
        /// <param name="limit">The maximum number of groups to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesGroup"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<IEnumerable<DirectoryServicesGroup>> GetDirectoryServicesUserGroupsAsync(this IGatewayClient client, string user, int? limit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty user id is rejected, because without the "user" filter this call
            // would list all groups.
            if (string.IsNullOrEmpty(user)) throw new ArgumentException("Must specify a user id", nameof(user));

            var queryParams = new List<KeyValuePair<string, string?>>
            {
                new KeyValuePair<string, string?>("user", user)
            };

            // The limit parameter is sent only when a value is given.
            if (limit != null)
            {
                queryParams.Add(new KeyValuePair<string, string?>("limit", limit.ToString()));
            }

            // This shares the group collection endpoint; the "user" parameter alone selects that
            // user's groups.
            IEnumerable<DirectoryServicesGroup> groups = await client.GetObjectsAsync<DirectoryServicesGroup>("/api/directory/group", queryParams, cancellationToken).ConfigureAwait(false);
            return groups;
        }

        /// <summary>
        /// Gets device groups.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="device">The device id.</param>
        /// <param name="limit">The maximum number of groups to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesGroup"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<IEnumerable<DirectoryServicesGroup>> GetDirectoryServicesDeviceGroupsAsync(this IGatewayClient client, string device, int? limit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty device id is rejected, because without the "device" filter this call
            // would list all groups.
            if (string.IsNullOrEmpty(device)) throw new ArgumentException("Must specify a device id", nameof(device));

            var queryParams = new List<KeyValuePair<string, string?>>
            {
                new KeyValuePair<string, string?>("device", device)
            };

            // The limit parameter is sent only when a value is given.
            if (limit != null)
            {
                queryParams.Add(new KeyValuePair<string, string?>("limit", limit.ToString()));
            }

            // This shares the group collection endpoint; the "device" parameter alone selects that
            // device's groups.
            IEnumerable<DirectoryServicesGroup> groups = await client.GetObjectsAsync<DirectoryServicesGroup>("/api/directory/group", queryParams, cancellationToken).ConfigureAwait(false);
            return groups;
        }

        /// <summary>
        /// Gets a group by unique id.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="id">The group id.</param>
        /// <param name="includeMembers">A value indicating whether to include members for this group.</param>
        /// <param name="memberLimit">The maximum number of members to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesGroup"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<DirectoryServicesGroup> GetDirectoryServicesGroupAsync(this IGatewayClient client, string id, bool includeMembers = false, int? memberLimit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty id is rejected, because an empty value would leave the path as the
            // group collection route.
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("Must specify a group id", nameof(id));

            var queryParams = new List<KeyValuePair<string, string?>>();
            // The member limit only applies when members are requested, so it is dropped unless
            // includeMembers is true.
            if (includeMembers)
            {
                queryParams.Add(new KeyValuePair<string, string?>("includeMembers", "true"));

                if (memberLimit != null)
                {
                    queryParams.Add(new KeyValuePair<string, string?>("memberLimit", memberLimit.ToString()));
                }
            }

            // The id is escaped because it becomes a path segment.
            var escapedId = Uri.EscapeDataString(id);

            // Unlike the user lookups, the group id is the bare path segment, with no "id="
            // prefix.
            DirectoryServicesGroup? group = await client.GetObjectAsync<DirectoryServicesGroup>($"/api/directory/group/{escapedId}", queryParams, cancellationToken).ConfigureAwait(false);
            return group;
        }

        /// <summary>
        /// Gets all devices.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="masking">Information on what data to mask from the response</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesDevice"/></returns>
        public static async Task<IEnumerable<DirectoryServicesDevice>> GetDirectoryServicesDevicesAsync(this IGatewayClient client, DirectoryServicesObjectMasking masking = default(DirectoryServicesObjectMasking), CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null masking argument is replaced with a default instance, just as in the user and
            // group listings.
            masking ??= new DirectoryServicesObjectMasking();

            IEnumerable<DirectoryServicesDevice> devices = await client.GetObjectsAsync<DirectoryServicesDevice>("/api/directory/device", masking.ToQueryParams(), cancellationToken).ConfigureAwait(false);
            return devices;
        }

        /// <summary>
        /// Gets group devices.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="group">The group id.</param>
        /// <param name="limit">The maximum number of devices to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesDevice"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<IEnumerable<DirectoryServicesDevice>> GetDirectoryServicesGroupDevicesAsync(this IGatewayClient client, string group, int? limit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty group id is rejected, because without the "group" filter this call
            // would list all devices.
            if (string.IsNullOrEmpty(group)) throw new ArgumentException("Must specify a group", nameof(group));

            var queryParams = new List<KeyValuePair<string, string?>>
            {
                new KeyValuePair<string, string?>("group", group)
            };

            // The limit parameter is sent only when a value is given.
            if (limit != null)
            {
                queryParams.Add(new KeyValuePair<string, string?>("limit", limit.ToString()));
            }

            // This shares the device collection endpoint; the "group" parameter alone selects that
            // group's devices.
            IEnumerable<DirectoryServicesDevice> groups = await client.GetObjectsAsync<DirectoryServicesDevice>("/api/directory/device", queryParams, cancellationToken).ConfigureAwait(false);
            return groups;
        }

        /// <summary>
        /// Gets a device by unique id.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="id">The device id.</param>
        /// <param name="includeGroups">A value indicating whether to include groups for this device.</param>
        /// <param name="groupLimit">The maximum number of groups to return.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The <see cref="DirectoryServicesDevice"/></returns>
        /// <exception cref="ArgumentException">An error was encountered with one or more arguments.</exception>
        public static async Task<DirectoryServicesDevice> GetDirectoryServicesDeviceAsync(this IGatewayClient client, string id, bool includeGroups = false, int? groupLimit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty id is rejected, because an empty value would leave the path as the
            // device collection route.
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("Must specify a device id", nameof(id));

            var queryParams = new List<KeyValuePair<string, string?>>();
            // The group limit only applies when groups are requested, so it is ignored unless
            // includeGroups is true.
            if (includeGroups)
            {
                queryParams.Add(new KeyValuePair<string, string?>("includeGroups", "true"));

                if (groupLimit != null)
                {
                    queryParams.Add(new KeyValuePair<string, string?>("groupLimit", groupLimit.ToString()));
                }
            }

            // The id is escaped because it becomes a path segment.
            var escapedId = Uri.EscapeDataString(id);

            // The device id is the bare path segment, following the same pattern as the group
            // lookup.
            DirectoryServicesDevice? device = await client.GetObjectAsync<DirectoryServicesDevice>($"/api/directory/device/{escapedId}", queryParams, cancellationToken).ConfigureAwait(false);
            return device;
        }
    }
}

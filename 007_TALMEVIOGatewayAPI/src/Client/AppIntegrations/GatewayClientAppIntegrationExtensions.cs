using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Http;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.AppIntegrations
{
    /// <summary>
    /// Provide extension functions for App Integration.
    /// </summary>
    public static class GatewayClientAppIntegrationExtensions
    {
        /// <summary>
        /// Gets the current user's app integration settings. For each entry, the <see cref="AppIntegrationDefinition"/> provides
        /// metadata about the underlying capabilities such as Device Profile or Device Groups which is used for gateway
        /// tasks such as Print Release Workflow.
        /// </summary>
        /// <returns>The current user's app integration settings.</returns>
        public static async Task<IEnumerable<AppIntegrationUserSettings>> GetAppIntegrationUserSettingsAsync(this IGatewayClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The settings are read as a single list object instead of through the collection
            // helper, so a null body can be detected and rejected here.
            List<AppIntegrationUserSettings>? appIntegrationUsers = await client.GetObjectAsync<List<AppIntegrationUserSettings>>("/api/appIntegration/userSettings", null, cancellationToken).ConfigureAwait(false);
            // A null body is treated as a malformed response and raised as an error rather than
            // returned as an empty list. An empty list from the server is still returned as is.
            if (appIntegrationUsers == null) throw new System.IO.InvalidDataException("No app integration users received in response");
            return appIntegrationUsers;
        }

        /// <summary>
        /// Registers an app integration user to the current mission control account.
        /// </summary>
        /// <param name="appId">The app id or gateway alias. For AIMs supported
        /// by Gateway, use the gateway alias. For other AIMs, use the defined app id.</param>
        /// <param name="request">The registration request. For AIMs like printer driver enhancements,
        /// provide the interaction profile inside the request.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The app integration user with information on where to get the app's client id.</returns>
        /// <exception cref="ArgumentException">Required argument is missing or invalid.</exception>
        public static async Task<AppIntegrationUserSettings> RegisterAppIntegrationUserAsync(this IGatewayClient client, string appId, AppIntegrationUserSettingsUpdateRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty app id is rejected, because it would leave the route ending in
            // "userSettings/", which is the listing path.
            if (string.IsNullOrEmpty(appId)) throw new ArgumentException("App ID is required");

            // The doubled braces in the interpolated string produce a literal "{app}" placeholder,
            // which Replace then fills with the app id. For example, the app id "print" yields
            // "/api/appIntegration/userSettings/print".
            AppIntegrationUserSettings? addedUser = await client.PostObjectAsync<AppIntegrationUserSettingsUpdateRequest, AppIntegrationUserSettings>($"/api/appIntegration/userSettings/{{app}}".Replace("{app}", appId), request, cancellationToken: cancellationToken).ConfigureAwait(false);
            // A null response body is raised as an error, so callers always receive the registered
            // settings.
            if (addedUser == null) throw new System.IO.InvalidDataException("No app integration user received in response");
            return addedUser;
        }

        /// <summary>
        /// Updates an app integration user. The current mission control account must have been already registered.
        /// </summary>
        /// <param name="user">The app integration settings to update.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The app integration user with information on where to get the app's client id.</returns>
        /// <exception cref="ArgumentException">Required argument is missing or invalid.</exception>
        public static async Task<AppIntegrationUser> UpdateAppIntegrationUserAsync(this IGatewayClient client, AppIntegrationUser user, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The app id is read from the user object itself, because it selects the route.
            if (string.IsNullOrEmpty(user.AppId)) throw new ArgumentException("App ID is required");
            // The User field must be set before the request is sent, so an update cannot go out
            // without it.
            if (string.IsNullOrEmpty(user.User)) throw new ArgumentException("User is required");

            // The whole user object is sent as the PUT body, and the route is built from its
            // AppId.
            AppIntegrationUser? addedUser = await client.PutObjectAsync<AppIntegrationUser>($"/api/appIntegration/userSettings/{{app}}".Replace("{app}", user.AppId), user, cancellationToken: cancellationToken).ConfigureAwait(false);
            // A null response body is raised as an error rather than returned.
            if (addedUser == null) throw new System.IO.InvalidDataException("No app integration user received in response");
            return addedUser;
        }

        /// <summary>
        /// Unregisters the app user from the current mission control account.
        /// </summary>
        /// <param name="appId">The app id or gateway alias.</param>
        /// <param name="cancellationToken">A cancellation token used to cancel asynchronous operations.</param>
        /// <returns>The removed app integration user.</returns>
        /// <exception cref="ArgumentException">Required argument is missing or invalid.</exception>
        public static async Task<AppIntegrationUser> DeleteAppIntegrationUserAsync(this IGatewayClient client, string appId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null or empty app id is rejected, because it would leave the route ending in
            // "userSettings/".
            if (string.IsNullOrEmpty(appId)) throw new ArgumentException("App ID is required");

            // The delete request carries a body holding only the app id, alongside the same app id
            // in the route.
            AppIntegrationUser? deletedUser = await client.DeleteObjectAsync<AppIntegrationUser>($"/api/appIntegration/userSettings/{{app}}".Replace("{app}", appId), new AppIntegrationUser { AppId = appId }, cancellationToken: cancellationToken).ConfigureAwait(false);
            // A null response body is raised as an error, so callers always receive the removed
            // entry.
            if (deletedUser == null) throw new System.IO.InvalidDataException("No app integration user received in response");
            return deletedUser;
        }
    }
}

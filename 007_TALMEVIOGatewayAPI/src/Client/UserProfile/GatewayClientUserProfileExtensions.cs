using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Gateway.API.Models.CardCode;
using TALMEVIO.Http;

namespace TALMEVIO.Gateway.API.Client.UserProfile
{
    /// <summary>
    /// Client extension routines for the User Profile APIs
    /// </summary>
    public static class GatewayClientUserProfileExtensions
    {
        /// <summary>
        /// Get the user's profile (Preferences)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <returns>User's profile object</returns>
        public static Task<TALMEVIO.Gateway.API.Models.UserProfile.UserProfile> GetUserProfileAsync(this IGatewayClient client)
        {
            // The full type name is needed because the namespace
            // TALMEVIO.Gateway.API.Client.UserProfile makes a bare UserProfile resolve to the
            // namespace, not the model.
            return client.GetObjectAsync<TALMEVIO.Gateway.API.Models.UserProfile.UserProfile>("/api/userProfile");
        }
        /// <summary>
        /// Get the user's general profile settings (Preferences:General)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <returns>Users' General Settings</returns>
        public static Task<UserGeneralProfile> GetUserGeneralProfileAsync(this IGatewayClient client)
        {
            return client.GetObjectAsync<UserGeneralProfile>("/api/userProfile/general");
        }

        /// <summary>
        /// Get the User's Print Profile Settings (Preferences:Print)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <returns>Users's Print Settings</returns>
        public static Task<UserPrintProfile> GetUserPrintProfileAsync(this IGatewayClient client)
        {
            return client.GetObjectAsync<UserPrintProfile>("/api/userProfile/print");
        }

        /// <summary>
        /// Get the User's Scan/Distribution Profile Settings (Preferences:Scan)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <returns>Users's Scan/Distribution Settings</returns>
        public static Task<UserScanProfile> GetUserScanProfileAsync(this IGatewayClient client)
        {
            return client.GetObjectAsync<UserScanProfile>("/api/userProfile/scan");
        }

        /// <summary>
        /// Set the user's general profile settings (Preferences:General)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <param name="preferences">General Preference Settings</param>
        /// <returns>Users' General Settings</returns>
        public static Task<UserGeneralProfile> SetUserGeneralProfileAsync(this IGatewayClient client, UserGeneralProfile preferences)
        {
            return client.PostObjectAsync("/api/userProfile/general", preferences);
        }

        /// <summary>
        /// Set the User's Print Profile Settings (Preferences:Print)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <param name="preferences">Print Preference Settings</param>
        /// <returns>Users's Print Settings</returns>
        public static Task<UserPrintProfile> SetUserPrintProfileAsync(this IGatewayClient client, UserPrintProfile preferences)
        {
            return client.PostObjectAsync("/api/userProfile/print", preferences);
        }

        /// <summary>
        /// Set the User's Scan/Distribution Profile Settings (Preferences:Scan)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <param name="preferences">Scan Preference Settings</param>
        /// <returns>Users's Scan/Distribution Settings</returns>
        public static Task<UserScanProfile> SetUserScanProfileAsync(this IGatewayClient client, UserScanProfile preferences)
        {
            return client.PostObjectAsync("/api/userProfile/scan", preferences);
        }

        /// <summary>
        /// Get the User's Delegate Profile (Preferences:Delegate)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <returns>User's Delegate Preference Settings</returns>
        public static Task<UserDelegateProfile> GetUserDelegateProfileAsync(this IGatewayClient client)
        {
            return client.GetObjectAsync<UserDelegateProfile>("/api/userProfile/delegate");
        }

        /// <summary>
        /// Set the User's Delegate Profile Settings (Preferences?Delegate)
        /// </summary>
        /// <param name="client">Gateway API client instance</param>
        /// <param name="preferences">User Delegate Profile settings</param>
        /// <returns>Returns the profile saved to the server</returns>
        public static Task<UserDelegateProfile> SetUserDelegateProfileAsync(this IGatewayClient client, UserDelegateProfile preferences)
        {
            return client.PostObjectAsync("/api/userProfile/delegate", preferences);
        }

        /// <summary>
        /// Get the list of user delegate entries
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <returns>Enumeration of user's delegates</returns>
        public static Task<IEnumerable<UserDelegateEntry>> GetUserDelegatesAsync(this IGatewayClient client)
        {
            return client.GetObjectsAsync<UserDelegateEntry>("/api/userProfile/delegate/entry");
        }

        /// <summary>
        /// Add or update an existing Delegate Entry
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <param name="printDelegate">Print Delegate To Add or Changed</param>
        /// <returns>Updated Print Deleagte</returns>
        public static Task<UserDelegateEntry> AddOrUpdateUserDelegateAsync(this IGatewayClient client, UserDelegateEntry printDelegate)
        {
            // One endpoint serves both add and update; which one happens is decided by the service
            // from the entry's contents.
            return client.PostObjectAsync("/api/userProfile/delegate/entry", printDelegate);
        }

        /// <summary>
        /// Delete an existing print delegate entry
        /// </summary>
        /// <param name="client">Gateway client instance</param>
        /// <param name="printDelegate">Print Delegate to delete</param>
        /// <returns>Deleted Print Delegate</returns>
        public static Task<UserDelegateEntry> DeleteDelegateAsync(this IGatewayClient client, UserDelegateEntry printDelegate)
        {
            // The delegate to delete travels in the request body, not in the path, so the whole
            // entry must identify it.
            return client.DeleteObjectAsync("/api/userProfile/delegate/entry", printDelegate);
        }

        /// <summary>
        /// Get Enumeration of Address Book Entries
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <returns>Enumeration of Address Book Entries for User</returns>
        public static Task<IEnumerable<UserAddressBookEntry>> GetAddressBookEntriesAsync(this IGatewayClient client)
        {
            return client.GetObjectsAsync<UserAddressBookEntry>("/api/userProfile/addressBook");
        }

        /// <summary>
        /// Get Address Book Entry Entry
        /// </summary>
        /// <param name="client">Gateway client instance</param>
        /// <param name="entryName">Unique Name for Entry</param>
        /// <returns>Address Book Entry Record or null if not found</returns>
        public static Task<UserAddressBookEntry> GetAddressBookEntryAsync(this IGatewayClient client, string entryName)
        {
            // entryName is not checked or escaped. A null or empty name gives
            // "/api/userProfile/addressBook/", which is the list route and not a single entry.
            return client.GetObjectAsync<UserAddressBookEntry>($"/api/userProfile/addressBook/{entryName}");
        }

        /// <summary>
        /// Add or update Address Book Entry
        /// </summary>
        /// <param name="client">Gateway client instance</param>
        /// <param name="entry">Address Book Entry</param>
        /// <returns>Saved Address Book Entry</returns>
        /// <exception cref="ArgumentException">Missing required entry name</exception>
        public static Task<UserAddressBookEntry> AddOrUpdateAddressBookEntryAsync(this IGatewayClient client, UserAddressBookEntry entry)
        {
            // A null entry and an empty name are both rejected here, because the name becomes the
            // last segment of the request path. Without the check a missing name would post to the
            // collection path "/api/userProfile/addressBook/" instead of to one entry.
            if (string.IsNullOrEmpty(entry?.Name)) {
                throw new ArgumentException("Address Book entry name is required");
            }
            // The name is put into the path as it stands, without escaping, so a name holding '/',
            // '?' or '#' changes which route the request reaches. The same entry object is also
            // sent as the body.
            return client.PostObjectAsync($"/api/userProfile/addressBook/{entry.Name}", entry);
        }

        /// <summary>
        /// Delete Address Book Entry
        /// </summary>
        /// <param name="client">Gateway client instance</param>
        /// <param name="entry">Address Book Entry</param>
        /// <returns>Deleted Address Book Entry</returns>
        /// <exception cref="ArgumentException">Missing Required Entry Name</exception>
        public static Task<UserAddressBookEntry> DeleteAddressBookEntryAsync(this IGatewayClient client, UserAddressBookEntry entry)
        {
            // This is the same name rule as for saving: a null entry or an empty name must not
            // turn into a delete against the bare address book path.
            if (string.IsNullOrEmpty(entry?.Name)) {
                throw new ArgumentException("Address Book entry name is required");
            }
            // The entry goes in the body as well as its name in the path; the returned object is
            // whatever the service sends back for the deleted record.
            return client.DeleteObjectAsync($"/api/userProfile/addressBook/{entry.Name}", entry);
        }

        /// <summary>
        /// Request to change the user's card code
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <param name="newCode">New Card Code</param>
        /// <remarks>Throws badrequest exception if code change was not successful</remarks>
        public static async Task<CodeChangeResultModel> ChangeCodeAsync(this IGatewayClient client, string newCode)
        {
            // The code change request reuses the result model, filling only Code. Other members
            // are left unset, so with the shared serializer settings they are not written if null.
            CodeChangeResultModel request = new CodeChangeResultModel { Code = newCode };
            return await client.PostObjectAsync("/api/userProfile/code", request);
        }

        /// <summary>
        /// Get Card Code Options
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <returns>Card code change policy for user</returns>
        public static async Task<CardCodeOptionsModel> GetCardCodeOptionsAsync(this IGatewayClient client)
        {
            // The same "/api/userProfile/code" route is read here with GET and written by
            // ChangeCodeAsync with POST.
            return await client.GetObjectAsync<CardCodeOptionsModel>("/api/userProfile/code");
        }

        /// <summary>
        /// Trigger sending email message with user's card code
        /// </summary>
        /// <param name="client">Gateway Client Instance</param>
        /// <returns>True if success</returns>
        public static async Task<bool> EmailUserCodeAsync(this IGatewayClient client)
        {
            // The body is an empty object only because the post call needs a payload; the response
            // content is ignored.
            await client.PostObjectAsync<object, object>("/api/userProfile/code/email", new object());
            // True is returned only when the post completes. A failed call surfaces as an
            // exception from the client, not as false.
            return true;
        }
    }
}

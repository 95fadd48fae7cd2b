using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway
{
    /// <summary>
    /// Thin pass-through to the gateway client. Results and exceptions come straight from that
    /// client.
    /// </summary>
    public class GatewayAddressBookService : IAddressBookService
    {
        private readonly IGatewayClient _gatewayClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayAddressBookService"/> class.
        /// </summary>
        /// <param name="gatewayClient">The <see cref="IGatewayClient"/> for communicating with the Gateway.</param>
        public GatewayAddressBookService(IGatewayClient gatewayClient)
        {
            _gatewayClient = gatewayClient;
        }

        /// <summary>
        /// Gets address book printers saved in the Gateway.
        /// </summary>
        /// <returns>The collection of <see cref="UserAddressBookEntry"/>.</returns>
        /// <exception cref="InvalidOperationException">An error occurred getting address book printers from the Gateway.</exception>
        public async Task<IEnumerable<UserAddressBookEntry>> GetEntriesAsync()
        {
            var entries = await _gatewayClient.GetAddressBookEntriesAsync();

            return entries;
        }

        /// <summary>
        /// Adds or updates a printer in the Gateway address book.
        /// If the entry has an existing GatewayPrinterUri, it is updated; otherwise, a new entry is created.
        /// </summary>
        /// <param name="entry">The printer to add or update.</param>
        /// <returns>The updated printer (with assigned Url if newly created).</returns>
        /// <exception cref="InvalidOperationException">
        /// When the HTTP request fails or Gateway rejects the change.
        /// </exception>
        public async Task<UserAddressBookEntry> AddOrUpdateEntryAsync(UserAddressBookEntry entry)
        {
            return await _gatewayClient.AddOrUpdateAddressBookEntryAsync(entry);
        }

        /// <summary>
        /// Deletes a printer from the Gateway address book.
        /// </summary>
        /// <param name="entry">The printer to delete.</param>
        /// <returns>The deleted printer.</returns>
        /// <exception cref="InvalidOperationException">
        /// When the printer has no Gateway URI or the HTTP request/Gateway call fails.
        /// </exception>
        public async Task<UserAddressBookEntry> DeleteEntryAsync(UserAddressBookEntry entry)
        {
            return await _gatewayClient.DeleteAddressBookEntryAsync(entry);
        }
    }
}

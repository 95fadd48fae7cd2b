using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Reads and writes the user's scan address book through the director client, converting between
/// the director models and the gateway address book types in both directions.
/// </summary>
internal class AddressBookService : IAddressBookService
{
    private readonly IDirectorClient _directorClient;

    private const string AddressBookPath = "api/addressbook";

    public AddressBookService(IDirectorClient directorClient)
    {
        _directorClient = directorClient;
    }

    public async Task<IEnumerable<UserAddressBookEntry>> GetEntriesAsync()
    {
        var res = await _directorClient.GetObjectsAsync<AddressBookEntry>(AddressBookPath);
        return res?.ToGateway() ?? new List<UserAddressBookEntry>();
    }

    public async Task<UserAddressBookEntry> AddOrUpdateEntryAsync(UserAddressBookEntry entry)
    {
        var res = await _directorClient.PostObjectAsync(AddressBookPath, entry.ToPersonalPrint());
        return res.ToGateway()!;
    }

    public async Task<UserAddressBookEntry> DeleteEntryAsync(UserAddressBookEntry entry)
    {
        var res = await _directorClient.DeleteObjectAsync(AddressBookPath, entry.ToPersonalPrint());
        return res.ToGateway()!;
    }
}

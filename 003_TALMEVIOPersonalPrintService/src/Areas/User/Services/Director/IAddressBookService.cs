/*
 * Reads the user's address book and adds, updates or deletes single entries, each change returning
 * an entry.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IAddressBookService
{
    Task<IEnumerable<UserAddressBookEntry>> GetEntriesAsync();

    Task<UserAddressBookEntry> AddOrUpdateEntryAsync(UserAddressBookEntry entry);
    Task<UserAddressBookEntry> DeleteEntryAsync(UserAddressBookEntry entry);
}

/*
 * One destination of an address book entry, linked by EntryId; its type, destination text and
 * extra data are all marked CaseInsensitive.
 */
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Models;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class AddressBookEntryDestination
{
    public long Id { get; set; }

    /// <summary>
    /// Ignored in JSON so that serializing an entry with its destinations does not loop back into
    /// the parent entry.
    /// </summary>
    [JsonIgnore]
    public virtual AddressBookEntry? Entry { get; set; }

    public long EntryId { get; set; }

    [CaseInsensitive]
    public string? DestinationType { get; set; }

    [CaseInsensitive]
    public string? Destination { get; set; }

    [CaseInsensitive]
    public string? ExtraData { get; set; }
}

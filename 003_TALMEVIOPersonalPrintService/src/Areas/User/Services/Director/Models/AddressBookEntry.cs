/*
 * Address book entry owned by a directory user through UserId, with an optional User navigation, a
 * name marked CaseInsensitive and its collection of destinations.
 */
using System.Collections.Generic;
using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Models;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class AddressBookEntry
{
    public long Id { get; set; }

    public virtual DirectoryModels.User? User { get; set; }

    public long UserId { get; set; }

    [CaseInsensitive]
    public string? Name { get; set; }

    public virtual ICollection<AddressBookEntryDestination>? Destinations { get; set; }
}

/*
 * Pull-print delegation from one directory user to another, with an optional expiration; both ids
 * are nullable.
 */
using System;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class PullPrintDelegate
{
    public long Id { get; set; }

    public long? UserId { get; set; }

    public DirectoryModels.User? User { get; set; }

    public long? DelegateId { get; set; }

    public DirectoryModels.User? Delegate { get; set; }

    public DateTimeOffset? Expiration { get; set; }
}

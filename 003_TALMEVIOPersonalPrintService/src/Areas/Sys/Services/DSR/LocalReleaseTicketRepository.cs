/*
 * Keeps local release tickets as encrypted JSON objects, one file per ticket, named by its
 * GlobalId plus ".json" in the local release ticket directory.
 */
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.Gateway.API.Models.PrintServer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

public class LocalReleaseTicketRepository : EncryptedObjectRepository<LocalReleaseTicket, string>, ILocalReleaseTicketRepository
{
    public LocalReleaseTicketRepository(IConfiguration configuration, ILogger<LocalReleaseTicketRepository> logger, TimeProvider timeProvider)
        : base(configuration, PathHelper.GetLocalReleaseTicketDirPath(), logger, timeProvider)
    {
        CreateBaseDirectory("Local Release Tickets");
    }
    
    public string GetLocalReleaseTicketFilePath(string id)
    {
        // Uses the same id + ".json" naming as GetRelativePathFromId, rooted at BaseDirectory.
        return Path.Combine(BaseDirectory, id + ".json");
    }

    protected override string GetIdFromRelativePath(string path)
    {
        // Strips only the last extension, so "abc.json" maps back to the ID "abc".
        return Path.GetFileNameWithoutExtension(path);
    }

    protected override string GetRelativePathFromId(string id)
    {
        return id + ".json";
    }

    protected override string GetIdFromObject(LocalReleaseTicket obj)
    {
        return obj.GlobalId;
    }
}

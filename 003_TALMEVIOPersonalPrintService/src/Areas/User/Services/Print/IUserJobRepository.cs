/*
 * Stores managed jobs: it computes spool and attribute file paths per job id, makes sure a
 * printer's directory exists, and reads, saves or deletes jobs singly or per printer.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public interface IUserJobRepository
{
    string GetSpoolFilePath(ManagedJobId id);
    string GetAttributeFilePath(ManagedJobId id);

    void EnsureDirectoryExists(ManagedPrinterId printerId);
    Task<IEnumerable<ManagedJob>> GetAllForPrinterAsync(ManagedPrinterId printerId);
    Task<IEnumerable<ManagedJob>> GetAllAsync();

    Task<ManagedJob> GetByIdAsync(ManagedJobId id);

    Task<ManagedJob> AddOrUpdateAsync(ManagedJob obj);

    /// <summary>
    /// retainInCache defaults to false; passing true asks to delete the job while keeping it
    /// cached.
    /// </summary>
    Task<ManagedJob> DeleteAsync(ManagedJob obj, bool retainInCache = false);
}

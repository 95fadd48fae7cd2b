/*
 * Stores print jobs as JSON files under a base directory in a bucket/printer/job layout, and maps
 * between those relative paths and job ids for the base repository. Each job's spool data sits
 * beside its JSON file with a .dat extension in the same printer directory. Listing a printer's
 * jobs merges the in-memory cache with any JSON files in that printer's directory not yet cached,
 * and loads the missing ones through the base lookup.
 */
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

public class JobRepository : JsonFileObjectRepository<ManagedJob, ManagedJobId>
{
    public JobRepository(string baseDirectory, ILogger logger, TimeProvider timeProvider) : base(baseDirectory, logger, timeProvider, fileExtension: ".json")
    {
    }

    // Path: bucket/printerName/jobId.json
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1860:Avoid using 'Length' to check if the string is empty", Justification = "<Pending>")]
    protected override ManagedJobId GetIdFromRelativePath(string path)
    {
        // The path is read from its end: for "b1/p1/42.json" the job id is "42", the printer root
        // is "b1/p1" and the bucket is "b1". The file names of those two parts give the bucket and
        // the printer name.
        var jobId = System.IO.Path.GetFileNameWithoutExtension(path);
        var printerRoot = System.IO.Path.GetDirectoryName(path);
        var printerBucket = System.IO.Path.GetDirectoryName(printerRoot);
        var id = new ManagedJobId
        {
            JobId = jobId,
            PrinterId = new ManagedPrinterId
            {
                Bucket = System.IO.Path.GetFileName(printerBucket),
                PrinterName = System.IO.Path.GetFileName(printerRoot)
            }
        };
        return id;
    }

    protected override string GetRelativePathFromId(ManagedJobId id)
    {
        // This is the inverse of GetIdFromRelativePath and produces the same
        // bucket/printerName/jobId.json layout.
        var path = System.IO.Path.Combine(id.PrinterId.Bucket, id.PrinterId.PrinterName, id.JobId + ".json");
        return path;
    }

    protected override ManagedJobId GetIdFromObject(ManagedJob obj)
    {
        return obj.Id;
    }

    private string GetPrinterDirectoryPath(ManagedPrinterId id) => System.IO.Path.Combine(BaseDirectory, id.Bucket, id.PrinterName);

    /// <summary>
    /// Spool data and job attributes share the job id as the file stem and differ only by
    /// extension, both inside the printer directory under BaseDirectory.
    /// </summary>
    public string GetSpoolFilePath(ManagedJobId id) => System.IO.Path.Combine(GetPrinterDirectoryPath(id.PrinterId), $"{id.JobId}.dat");
    public string GetAttributeFilePath(ManagedJobId id) => System.IO.Path.Combine(GetPrinterDirectoryPath(id.PrinterId), $"{id.JobId}.json");

    public void EnsureDirectoryExists(ManagedPrinterId printerId)
    {
        var path = GetPrinterDirectoryPath(printerId);
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }

    public async Task<IEnumerable<ManagedJob>> GetAllForPrinterAsync(ManagedPrinterId printerId)
    {
        // A printer id missing either part cannot name a directory, so no jobs are returned.
        if (string.IsNullOrEmpty(printerId.Bucket) || string.IsNullOrEmpty(printerId.PrinterName))
        {
            return [];
        }
        var idMap = GetCached();
        // first, look in our in-memory cache
        var jobs = new List<ManagedJob>(idMap.Values.Where(j =>
            j.Printer.Id.Bucket.Equals(printerId.Bucket, StringComparison.OrdinalIgnoreCase) &&
            j.Printer.Id.PrinterName.Equals(printerId.PrinterName, StringComparison.OrdinalIgnoreCase)));

        // next, look for files in the repository directory that have not yet been loaded into the cache
        var alreadyLoaded =
            new HashSet<string>(jobs.Select(j => j.Id.JobId), StringComparer.OrdinalIgnoreCase);

        // The cache was filtered case-insensitively, and the same comparer on JobId keeps a cached
        // job's file from being read again.
        var path = System.IO.Path.Combine(BaseDirectory, printerId.Bucket, printerId.PrinterName);

        if (!System.IO.Directory.Exists(path))
        {
            return [];
        }

        // Only top-level *.json files are taken, so the .dat spool files beside them are ignored.
        // Each file stem becomes a JobId under the requested printer id.
        var idsToLoad = System.IO.Directory.EnumerateFiles(path, "*.json", System.IO.SearchOption.TopDirectoryOnly)
            .Select(path => new ManagedJobId
                { PrinterId = printerId, JobId = System.IO.Path.GetFileNameWithoutExtension(path) })
            .Where(id => !alreadyLoaded.Contains(id.JobId)).ToList();

        // Missing jobs are read concurrently, and reads that yield null are dropped.
        var readTasks = idsToLoad.Select(GetByIdAsync);
        var newJobs = await Task.WhenAll(readTasks);
        jobs.AddRange(newJobs.Where(obj => obj is not null));
        return jobs;
    }

    protected override bool TryGetFromDirectory(string filename, out System.IO.FileInfo? file)
    {
        System.IO.DirectoryInfo dirInfo = new(BaseDirectory);

        // The search spans every subdirectory. The exact case-insensitive name check rejects loose
        // pattern matches, and the first match wins.
        foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles(filename, System.IO.SearchOption.AllDirectories))
        {
            if (string.Equals(fileInfo.Name, filename, StringComparison.OrdinalIgnoreCase))
            {
                file = fileInfo;
                return true;
            }
        }

        file = null;
        return false;
    }
}

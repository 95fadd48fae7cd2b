/*
 * Stores each AuditRecord as its own file in the managed audit records directory, using the
 * record's RecordFilename as the id and '{id}.json' as the file name relative to the base
 * directory.
 */
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Cryptography;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using System;
using System.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    public class AuditRecordRepository : EncryptedObjectRepository<AuditRecord, string>, IAuditRecordRepository
    {
        public AuditRecordRepository(IConfiguration configuration, ILogger<AuditRecordRepository> logger, TimeProvider timeProvider)
            : base(configuration, IO.PathHelper.GetManagedAuditRecordsDirPath(), logger, timeProvider)
        {
            // Creates the base directory as soon as the repository is constructed.
            CreateBaseDirectory("Audit records");
        }

        protected override string GetIdFromRelativePath(string path) => Path.GetFileNameWithoutExtension(path);

        protected override string GetRelativePathFromId(string id) => $"{id}.json";

        protected override string GetIdFromObject(AuditRecord obj) => obj.RecordFilename;

        /// <summary>
        /// Builds the same '{id}.json' name as GetRelativePathFromId, so the returned path matches
        /// the one the repository maps that id to.
        /// </summary>
        public string GetAuditRecordFilePath(string id)
        {
            var filename = $"{id}.json";
            return Path.Combine(BaseDirectory, filename);
        }
    }
}

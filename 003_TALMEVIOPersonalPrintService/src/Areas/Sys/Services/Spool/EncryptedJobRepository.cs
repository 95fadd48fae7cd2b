/*
 * Caches the certificate used to encrypt stored jobs and gives it to the base repository through
 * EncryptionCertFunc. The lookup runs under a one-slot semaphore, so concurrent first callers
 * cause a single fetch. A non-null result is then reused for the life of the instance.
 */
using System.Security.Cryptography.X509Certificates;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public class EncryptedJobRepository : JobRepository
    {
        private readonly IConfiguration _configuration;
        private readonly TimeProvider _timeProvider;
        private X509Certificate2? _cert = null;
        private readonly SemaphoreSlim _certSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Protected, so only derived repositories such as SpoolerJobRepository construct it.
        /// </summary>
        protected EncryptedJobRepository(
            IConfiguration configuration,
            string baseDirectory,
            ILogger logger,
            TimeProvider timeProvider) : base(baseDirectory, logger, timeProvider)
        {
            _configuration = configuration;
            _timeProvider = timeProvider;

            EncryptionCertFunc = GetEncryptionCert;
        }

        /// <summary>
        /// Double-checked lookup. A null result from ServiceCertificateManager leaves the cache
        /// empty, so the next call tries again. An exception propagates after the semaphore is
        /// released.
        /// </summary>
        private async Task<X509Certificate2?> GetEncryptionCert()
        {
            // Grab the cached value
            if (_cert != null)
            {
                return _cert;
            }

            // Begin a thread safe get operation
            await _certSemaphore.WaitAsync();

            // Check again if another route already retrieved the cert
            if (_cert != null)
            {
                // Released here because this path returns before the try block whose finally would
                // release it.
                _certSemaphore.Release();
                return _cert;
            }

            try
            {
                // Retrieve the cert and cache
                _cert = ServiceCertificateManager.EnsureSystemServiceCertificateConfigured(_configuration, _timeProvider);
            }
            finally
            {
                _certSemaphore.Release();
            }
            
            return _cert;
        }
    }
}

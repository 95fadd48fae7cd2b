/*
 * Base for JSON file repositories whose objects are encrypted with the system service certificate.
 * It hands the base class a function that loads that certificate on first use and caches it for
 * all later calls.
 */
using TALMEVIO.Logging;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.Temp;
using TALMEVIO.PersonalPrint.Service.Process;
using Serilog.Context;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.PersonalPrint.Service.Cryptography
{
    public abstract class EncryptedObjectRepository<TObject, TObjectId> : JsonFileObjectRepository<TObject, TObjectId>
        where TObject : class
    {
        private readonly IConfiguration _configuration;
        private readonly TimeProvider _timeProvider;
        private readonly SemaphoreSlim _certSemaphore = new(1, 1);
        private X509Certificate2? _cert;

        protected EncryptedObjectRepository(IConfiguration configuration, string baseDirectory, ILogger logger, TimeProvider timeProvider) : base(
            baseDirectory, logger, timeProvider)
        {
            _configuration = configuration;
            _timeProvider = timeProvider;
            // Supplies the certificate to the base repository through EncryptionCertFunc,
            // deferring the load until the function is first called.
            EncryptionCertFunc = GetEncryptionCert;
        }

        private async Task<X509Certificate2> GetEncryptionCert()
        {
            // Double-checked locking: this unlocked check returns the cached certificate quickly,
            // while the semaphore lets only one caller run the load.
            if (_cert != null)
            {
                return _cert;
            }

            await _certSemaphore.WaitAsync();

            if (_cert != null)
            {
                // Another caller cached _cert while this one waited; release the semaphore
                // before returning it.
                _certSemaphore.Release();
                return _cert;
            }

            try
            {
                _cert = ServiceCertificateManager.EnsureSystemServiceCertificateConfigured(_configuration, _timeProvider);
            }
            finally
            {
                // If loading throws, the semaphore is still released and _cert stays null, so the
                // next call tries again.
                _certSemaphore.Release();
            }

            return _cert;
        }
    }
}

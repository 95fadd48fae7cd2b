/*
 * Holds managed jobs by id: it initializes, registers, reads, updates, cancels and unregisters
 * them, and raises JobUpdated. TryGetJob is a synchronous lookup beside GetJobAsync.
 * RunInLockAsync runs a function for a job inside a lock and hands that function a
 * CancellationToken.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System;
using Serilog;
using System.Threading;
using Polly;
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public interface IJobCache
{
    Task InitializeAsync();
    Task<bool> RegisterJobAsync(ManagedJob job);
    Task<ManagedJob> GetJobAsync(ManagedJobId id);

    bool TryGetJob(ManagedJobId id, out ManagedJob job);
    Task UnregisterJobAsync(ManagedJob job);
    Task UpdateJobAsync(ManagedJob job);
    Task CancelJobAsync(ManagedJob job);

    event EventHandler<ManagedJob> JobUpdated;

    Task<TResult> RunInLockAsync<TResult>(ManagedJob job, Func<ManagedJob, CancellationToken, Task<TResult>> func) where TResult : class;
} 

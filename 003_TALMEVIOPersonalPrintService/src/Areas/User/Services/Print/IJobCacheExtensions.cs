/*
 * Adds two job-cache helpers: one stamps a status and its messages onto a job and then persists it
 * through the cache, and one defers cache initialization until the host reports that it has
 * started.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Builder;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public static class IJobCacheExtensions
{
	public static async Task UpdateJobStatusAsync(this IJobCache cache, ManagedJob job, PrintJobStatus status, string statusMessage, string? extendedStatusMessage = null)
	{
		ArgumentNullException.ThrowIfNull(job);

		job.Status = status;
		job.StatusMessage = statusMessage;
		// This is assigned even when null, so leaving out the extended message clears any earlier
		// one.
		job.ExtendedStatusMessage = extendedStatusMessage;
		await cache.UpdateJobAsync(job);
	}

	public static IApplicationBuilder UseJobCacheInitialization(this IApplicationBuilder builder)
	{
		builder.ApplicationServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStarted.Register(async () =>
		{
			await builder.ApplicationServices.GetRequiredService<IJobCache>().InitializeAsync();
		});
		return builder;
	}
}

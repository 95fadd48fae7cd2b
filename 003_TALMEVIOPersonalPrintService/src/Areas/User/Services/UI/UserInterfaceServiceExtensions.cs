/*
 * Convenience launchers for specific UI views, each optionally paired with a wait for that view's
 * result. The await variants register the wait on a relative URI first, then launch, then await. A
 * result reported before the launch call returns is therefore still delivered. Job-related views
 * receive the job's bucket, printer name and job id as three extra arguments, and the same three
 * values form the awaited URI.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

internal static class UserInterfaceServiceExtensions
{
    public static async Task LaunchLoginAsync(this IUserInterfaceService service)
    {
        await service.LaunchAsync(UserInterfaceId.Login);
    }

    public static async Task<ClaimsPrincipal> LaunchLoginAndAwaitResultAsync(this IUserInterfaceService service)
    {
        // The key "/login" must match the URI the login UI reports on. The reported value is cast
        // to ClaimsPrincipal and yields null if it is another type.
        var resultTask = service.AwaitResultAsync<ClaimsPrincipal>("/login");
        await service.LaunchLoginAsync();
        return await resultTask;
    }

    public static async Task LaunchDashboardAsync(this IUserInterfaceService service)
    {
        await service.LaunchAsync(UserInterfaceId.Dashboard);
    }

    public static async Task LaunchJobPromptAsync(this IUserInterfaceService service, ManagedJobId jobId)
    {
        await service.LaunchAsync(
            UserInterfaceId.JobPrompt,
            args: [
                jobId.PrinterId.Bucket,
                        jobId.PrinterId.PrinterName,
                        jobId.JobId
                ]);
    }

    public static async Task LaunchLocalReleaseDialogAsync(this IUserInterfaceService service, ManagedJobId jobId)
    {
        await service.LaunchAsync(
            UserInterfaceId.LocalRelease,
            args: [
                jobId.PrinterId.Bucket,
                        jobId.PrinterId.PrinterName,
                        jobId.JobId
                ]);
    }

    public static async Task<object> LaunchJobPromptAndAwaitResultAsync(this IUserInterfaceService service, ManagedJobId jobId)
    {
        // For example, bucket "b1", printer "P" and job "42" wait on "/jobPrompt/b1/P/42". The
        // task completes only when that exact URI and the close event are notified.
        var resultTask = service.AwaitResultAsync<object>($"/jobPrompt/{jobId.PrinterId.Bucket}/{jobId.PrinterId.PrinterName}/{jobId.JobId}");
        await service.LaunchJobPromptAsync(jobId);
        return await resultTask;
    }

    public static async Task<object> LaunchLocalReleaseDialogAndAwaitResultAsync(this IUserInterfaceService service, ManagedJobId jobId)
    {
        // Follows the same register, launch and await order as the job prompt, keyed on the
        // localRelease path.
        var resultTask = service.AwaitResultAsync<object>($"/localRelease/{jobId.PrinterId.Bucket}/{jobId.PrinterId.PrinterName}/{jobId.JobId}");
        await service.LaunchLocalReleaseDialogAsync(jobId);
        return await resultTask;
    }
}

/*
 * An untyped completion handle, plus a typed view whose GetResultAsync yields TResult or null.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

internal interface ITaskCompletionSource
{
    Task<object> Task { get; }

    bool TrySetResult(object obj);
}

internal interface ITaskCompletionSource<TResult> : ITaskCompletionSource where TResult : class
{
    Task<TResult?> GetResultAsync();
}

using Microsoft.JSInterop;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public static partial class IJSRuntimeExtensions
{
    /// <summary>
    /// Refresh the document
    /// </summary>
    /// <param name="runtime"></param>
    /// <returns></returns>
    public static ValueTask RefreshAsync(this IJSRuntime runtime) =>
        runtime.InvokeVoidAsync("location.reload");
}

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public static partial class IJSRuntimeExtensions
{
    /// <summary>
    /// Focus and select an Element by it's Doc ID
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="e">The Element Reference to focus and select</param>
    /// <returns></returns>
    public static ValueTask FocusAndSelectAsync(this IJSRuntime runtime, ElementReference e) =>
        runtime.InvokeVoidAsync("focusAndSelectElement", e);
}

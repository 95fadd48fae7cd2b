using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public static partial class IJSRuntimeExtensions
{
    /// <summary>
    /// Fade out the current document
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="callbackFunc">The callback to execute once the fade-out animation has completed</param>
    /// <returns></returns>
    public static ValueTask FadeOutAsync(this IJSRuntime runtime, Func<Task> callbackFunc) =>
        runtime.InvokeVoidAsync("fadeOut", DotNetObjectReference.Create(new FaderHelper(callbackFunc)));


    /// <summary>
    /// Fade in the current document
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <returns></returns>
    public static ValueTask FadeInAsync(this IJSRuntime runtime) =>
        runtime.InvokeVoidAsync("fadeIn");
}


/// <summary>
/// Used to hold a reference to Blazor content gets called from JavaScript
/// </summary>
internal class FaderHelper
{
    /// <summary>
    /// Holds the callback so JavaScript can call back into .NET after the fade-out; the reference
    /// is created per call in FadeOutAsync.
    /// </summary>
    private readonly Func<Task> _func;

    public FaderHelper(Func<Task> func)
    {
        this._func = func;
    }

    /// <summary>
    /// Invoked from JavaScript once the fade-out animation ends; the returned task completes when
    /// the wrapped callback finishes, and any exception from it surfaces to the JavaScript caller.
    /// </summary>
    [JSInvokable]
    public async Task InvokeAsync()
    {
        await _func();
    }
}

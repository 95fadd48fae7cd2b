using System.Net;
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.Runtime;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public static partial class IJSRuntimeExtensions
{
    /// <summary>
    /// Display the Loading dialog
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <returns></returns>
    public static ValueTask DisplayLoadingAsync(this IJSRuntime runtime) => 
        runtime.InvokeVoidAsync("displayLoading");


    /// <summary>
    /// Asynchronously closes the loading indicator in the specified JavaScript runtime environment.
    /// </summary>
    /// <param name="runtime">The instance of <see cref="IJSRuntime"/> used to invoke the JavaScript function.</param>
    /// <returns>A <see cref="ValueTask"/> representing the asynchronous operation.</returns>
    public static ValueTask CloseLoadingAsync(this IJSRuntime runtime) => 
        runtime.InvokeVoidAsync("closeLoading");


    /// <summary>
    /// Initialize a Blazor Confirmation modal dialog
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="id">The ID to assign to the modal</param>
    /// <returns></returns>
    public static ValueTask DisplayModalDialogAsync(this IJSRuntime runtime, string id) =>
        runtime.InvokeVoidAsync("displayModalDialog", id);


    /// <summary>
    /// Close a Blazor Confirmation modal dialog
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="id">The ID assigned to the modal</param>
    /// <returns></returns>
    public static ValueTask CloseModalDialogAsync(this IJSRuntime runtime, string id) =>
        runtime.InvokeVoidAsync("closeModalDialog", id);


    /// <summary>
    /// Launches the Error Overlay window.
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="title">Component title, displayed at the top of the view</param>
    /// <param name="description">A description of the error, displayed at the top of the view</param>
    /// <param name="exception">(Optional) The exception that triggered the Error Overlay window </param>
    /// <returns></returns>
    public static ValueTask DisplayErrorAsync(this IJSRuntime runtime, 
        string title = "Personal Print Manager Error",
        string description = "An unknown error has occurred",
        Exception? exception = null) =>
        runtime.InvokeVoidAsync(
            "launchErrorWindow",
            new
            {
                type = "error",
                    title = WebUtility.HtmlEncode(title),
                    description = WebUtility.HtmlEncode(description),
                    exception = exception is not null ? new
                    {
                        name    = WebUtility.HtmlEncode(exception.GetType().Name),
                        message = WebUtility.HtmlEncode(exception.Message),
                        stack   = WebUtility.HtmlEncode(exception.StackTrace)
                    } : null,
                    app = WebUtility.HtmlEncode(VersionHelper.ShortVersionString),
                    os  = WebUtility.HtmlEncode(RuntimeInformation.OSDescription)
            }
        );
}

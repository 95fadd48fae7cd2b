using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public static partial class IJSRuntimeExtensions
{
    /// <summary>
    /// Add a CSS Class to an Element in the DOM
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="elementId">The id of the Element where to add the class</param>
    /// <param name="classToAdd">The class to add to the Element Class list</param>
    /// <returns>true if the class was added successfully; otherwise, false</returns>
    public static ValueTask<bool> AddClassAsync(this IJSRuntime runtime, string elementId, string classToAdd) =>    
        runtime.InvokeAsync<bool>("addClass", elementId, classToAdd);


    /// <summary>
    /// Remove a CSS Class from an Element in the DOM
    /// </summary>
    /// <param name="runtime">The Blazor JavaScript Runtime</param>
    /// <param name="elementId">The id of the Element where to add the class</param>
    /// <param name="classToRemove">The class to remove from the Element Class list</param>
    /// <returns>true if the class was removed successfully; otherwise, false</returns>
    public static ValueTask<bool> RemoveClassAsync(this IJSRuntime runtime, string elementId, string classToRemove) =>
        runtime.InvokeAsync<bool>("removeClass", elementId, classToRemove);
}

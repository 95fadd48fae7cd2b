/*
 * Emits the fixed markup of an error overlay: an empty title, message and details area and an OK
 * button, each with an id. The component fills none of them and binds no handler, so content and
 * dismissal depend on code that looks these elements up by id.
 */
using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// A UI Component that displays Print Manager error information
/// </summary>
public class ErrorOverlay : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The ids error-overlay-title, -message, -details and -btn-ok are what that code relies
        // on, so renaming one disconnects it.
        __builder.AddMarkupContent(0, "<div id=\"error-overlay\" class=\"error-overlay\"><div class=\"error-overlay-content\"><div class=\"fluid-container w-100 h-100 p-3 d-flex flex-column\"><div class=\"m-2 w-100 d-flex justify-content-center\"><div class=\"area-header error-overlay-header my-2\"><span id=\"error-overlay-title\" class=\"error-overlay-title\"></span></div></div>\n            <div class=\"w-100\"><div id=\"error-overlay-message\" class=\"error-overlay-message\"></div></div>\n            <div class=\"w-100 mt-2 font-weight-bold\">Details:</div>\n            <div class=\"w-100 flex-grow-1 flex-shrink-1 overflow-auto border p-2\"><pre id=\"error-overlay-details\"></pre></div>\n            <div class=\"w-100 mt-3\"><div class=\"offset-sm-9 col-sm-3\"><button id=\"error-overlay-btn-ok\" type=\"button\" class=\"btn btn-outline-secondary w-100\">OK</button></div></div></div></div></div>");
    }
}

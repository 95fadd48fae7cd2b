/*
 * Renders a checkbox inside a clickable label, optionally with an icon, followed by localized
 * text, using the shared parameters of InputComponentBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// <see cref="InputComponentBase"/> component that is styled as an checkbox input element
/// </summary>
public class CheckboxComponent : InputComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "label");
        __builder.AddAttribute(1, "id", Id);
        // The label's for attribute matches the inner input's id, so clicking anywhere on the
        // label toggles the checkbox.
        __builder.AddAttribute(2, "for", $"input-{Id}");
        __builder.AddAttribute(3, "class", "d-flex flex-row align-items-center selectable clickable px-2 py-1 my-1");
        // Tooltip is a localization key; when it is null or empty the title value is null, and
        // Blazor then leaves the attribute off.
        __builder.AddAttribute(4, "title", !string.IsNullOrEmpty(Tooltip) ? L[Tooltip] : null );
        
        __builder.OpenElement(5, "input");
        __builder.AddAttribute(6, "id", $"input-{Id}");
        __builder.AddAttribute(7, "type", "checkbox");
        __builder.AddAttribute(8, "class", "clickable");
        // The checked state flows one way from the parameter; the parent learns of toggles only
        // through OnChange and must update Checked itself.
        __builder.AddAttribute(9, "checked", Checked);
        __builder.AddAttribute(10, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, OnChange));
        __builder.CloseElement();

        if (!string.IsNullOrEmpty(IconName))
        {
            __builder.OpenElement(11, "i");
            __builder.AddAttribute(12, "class", $"item-icon {IconName} ml-2 flex-shrink-0");
            // CustomIconStyle is built in InputComponentBase.OnParametersSet and stays empty
            // unless CustomIcon is set.
            __builder.AddAttribute(13, "style", CustomIconStyle);
            __builder.CloseElement();
        }

        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "class", "ml-2 flex-shrink-0");
        __builder.AddContent(16, L[Label]);
        __builder.CloseElement();

        __builder.CloseElement();
    }
}

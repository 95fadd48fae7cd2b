using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// <see cref="InputComponentBase"/> component that is styled as a radio input element
/// </summary>
public class RadioComponent : InputComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The value the change event reports when this radio is chosen
    /// </summary>
    [Parameter] public string Value { get; set; } = default!;


    /// <summary>
    /// Same layout as <see cref="CheckboxComponent"/>: the label wraps the radio and its for points
    /// at "input-{Id}". The parent re-renders Checked from its own selection.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "label");
        __builder.AddAttribute(1, "id", Id);
        __builder.AddAttribute(2, "for", $"input-{Id}");
        __builder.AddAttribute(3, "class", "d-flex flex-row align-items-center selectable clickable px-2 py-1 my-1");
        __builder.AddAttribute(4, "title", !string.IsNullOrEmpty(Tooltip) ? L[Tooltip] : null);

        __builder.OpenElement(5, "input");
        __builder.AddAttribute(6, "id", $"input-{Id}");
        __builder.AddAttribute(7, "type", "radio");
        __builder.AddAttribute(8, "class", "clickable");
        __builder.AddAttribute(9, "value", Value);
        __builder.AddAttribute(10, "checked", Checked);
        __builder.AddAttribute(11, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, OnChange));
        __builder.CloseElement();

        if (!string.IsNullOrEmpty(IconName))
        {
            __builder.OpenElement(12, "i");
            __builder.AddAttribute(13, "class", $"item-icon {IconName} ml-2 flex-shrink-0");
            __builder.AddAttribute(14, "style", CustomIconStyle);
            __builder.CloseElement();
        }

        __builder.OpenElement(15, "span");
        __builder.AddAttribute(16, "class", "ml-2 flex-shrink-0");
        __builder.AddContent(17, L[Label]);
        __builder.CloseElement();

        __builder.CloseElement();
    }
}
